/*
 * Contract for handling one request that completes with no result.
 */
namespace EvraNix.DirectConnect;

public interface IRequestHandler<TRequest>
{
    Task Handle(TRequest request);
}
