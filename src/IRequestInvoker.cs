/*
 * Sends a request and then awaits either completion or a typed response.
 */
namespace EvraNix.DirectConnect;

public interface IRequestInvoker
{
    Task InvokeVoid<TRequest>(TRequest request);
    Task<TResponse> Invoke<TRequest, TResponse>(TRequest request);
}
