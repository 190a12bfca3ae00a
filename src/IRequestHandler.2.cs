/*
 * Contract for handling one request and returning a response asynchronously.
 */
namespace EvraNix.DirectConnect;

public interface IRequestHandler<TRequest, TResponse>
{
    Task<TResponse> Handle(TRequest request);
}
