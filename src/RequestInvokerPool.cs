using System;
using System.Collections.Concurrent;
using Grpc.Net.Client;
using Microsoft.Extensions.DependencyInjection;

namespace EvraNix.DirectConnect;

class RequestInvokerPool(IServiceProvider serviceProvider) : IRequestInvokerPool, IDisposable
{
    /// <summary>
    /// One DI scope per URL; services resolved from it, channel factory included, live until
    /// Dispose. Lazy makes two threads asking for a new URL share one scope.
    /// </summary>
    readonly ConcurrentDictionary<string, Lazy<IServiceScope>> _services = new();
    
    public IRequestInvoker Get(string url)
    {
        return _services.GetOrAdd(url, x => new Lazy<IServiceScope>(() => CreateScope(x))).Value.ServiceProvider.GetRequiredService<IRequestInvoker>();
    }

    private IServiceScope CreateScope(string url)
    {
        var scope = serviceProvider.CreateAsyncScope();
        var channelFactory = scope.ServiceProvider.GetRequiredService<GrpcChannelScopeFactory>();
        // The URL is captured here, so every channel this scope creates targets that address.
        channelFactory.Factory = () =>
        {
            return GrpcChannel.ForAddress(url);
        };
        return scope;
    }

    public void Dispose()
    {
        foreach (var s in _services.Values)
            s.Value.Dispose();
    }
}
