/*
 * xUnit creates one instance per test class. InitializeAsync starts the server on an OS-chosen
 * port with HTTP/2-only endpoints, then builds a separate client provider whose pool yields an
 * invoker for the bound address. DisposeAsync releases the client before the server.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;

namespace EvraNix.DirectConnect.Tests;

/// <summary>
/// The library's gRPC server on Kestrel at 127.0.0.1, and a client pool pointed at it.
/// </summary>
public class ServerFixture : IAsyncLifetime
{
    /// <summary>
    /// These fields are assigned in InitializeAsync, which xUnit runs before any test reads them.
    /// </summary>
    WebApplication _server = null!;
    ServiceProvider _client = null!;
    public IRequestInvoker Invoker { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0")
            .ConfigureKestrel(x => x.ConfigureEndpointDefaults(l => l.Protocols = HttpProtocols.Http2));
        builder.Services.AddDirectConnectServer(typeof(TestApp).Assembly);
        _server = builder.Build();
        _server.MapDirectConnect();
        await _server.StartAsync();

        _client = new ServiceCollection().AddDirectConnectClient(typeof(TestApp).Assembly).BuildServiceProvider();
        // Urls is read after StartAsync, when it holds the bound port instead of 0.
        Invoker = _client.GetRequiredService<IRequestInvokerPool>().Get(_server.Urls.First());
    }

    public async Task DisposeAsync()
    {
        await _client.DisposeAsync();
        await _server.DisposeAsync();
    }
}
