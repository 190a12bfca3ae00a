/*
 * Decorates a request-response handler. It forwards the request to the next handler and logs the
 * request and response type names on success, or logs the failure and rethrows it.
 */
using Microsoft.Extensions.Logging;

namespace EvraNix.DirectConnect;

public class LoggerRequestResponseAspect<TRequest, TResponse>(IRequestHandler<TRequest, TResponse> next, ILogger<TRequest> logger) : IRequestHandler<TRequest, TResponse>
{
    public async Task<TResponse> Handle(TRequest request)
    {
        try
        {
            var response= await next.Handle(request);
            logger.LogInformation("Request {requestType} handled with {responseType}", typeof(TRequest).Name, typeof(TResponse).Name);
            // The response passes through untouched, so logging only observes it.
            return response;
        }
        catch (Exception e)
        {
            logger.LogError(e, "Request {requestType} failed.", typeof(TRequest).Name);
            throw;
        }
    }
}
