/*
 * Decorates a void request handler. It forwards the request to the next handler and logs success
 * by request type name, or logs the failure and rethrows it unchanged.
 */
using Microsoft.Extensions.Logging;

namespace EvraNix.DirectConnect;

public class LoggerRequestAspect<TRequest>(IRequestHandler<TRequest> next, ILogger<TRequest> logger) : IRequestHandler<TRequest>
{
    public async Task Handle(TRequest request)
    {
        try
        {
            await next.Handle(request);
            logger.LogInformation("Request {requestType} handled", typeof(TRequest).Name);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Request {requestType} failed.", typeof(TRequest).Name);
            throw;
        }
    }
}
