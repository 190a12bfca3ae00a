/*
 * Resolves the registered handler for a request type from the service provider and forwards the
 * request to it. A missing registration throws from GetRequiredService.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace EvraNix.DirectConnect;

class RequestInvoker(IServiceProvider serviceProvider) : IRequestInvoker
{
    public async Task InvokeVoid<TRequest>(TRequest request)
    {
        var handler = serviceProvider.GetRequiredService<IRequestHandler<TRequest>>();
        await handler.Handle(request);
    }

    public Task<TResponse> Invoke<TRequest, TResponse>(TRequest request)
    {
        var handler = serviceProvider.GetRequiredService<IRequestHandler<TRequest, TResponse>>();
        // The handler's task is returned directly, without awaiting it here.
        return handler.Handle(request);
    }
}
