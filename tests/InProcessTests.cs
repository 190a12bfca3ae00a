/*
 * Calls the invoker with no network in between: the server registrations go into a plain service
 * provider, so calls reach the TestApp handlers directly. A LogRecorder captures what the logging
 * around each call writes, and each test checks both the handler's outcome and the matching log
 * entry.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using static EvraNix.DirectConnect.Tests.TestApp;

namespace EvraNix.DirectConnect.Tests;

public class InProcessTests
{
    readonly LogRecorder _log = new();
    readonly IRequestInvoker _invoker;

    public InProcessTests()
    {
        var provider = new ServiceCollection()
            .AddLogging(x => x.AddProvider(_log))
            .AddDirectConnectServer(typeof(TestApp).Assembly)
            .BuildServiceProvider();
        _invoker = provider.CreateScope().ServiceProvider.GetRequiredService<IRequestInvoker>();
    }

    [Fact]
    public async Task InvokeRunsTheHandlerAndTheAspectLogsIt()
    {
        var greeting = await _invoker.Invoke<Greet, Greeting>(new Greet { Name = "Ann" });

        // TestApp's greeting has no trailing "!", so this exact text is expected.
        Assert.Equal("Hello, Ann", greeting.Text);
        Assert.Contains(_log.Entries, x => x.Level == LogLevel.Information && x.Message == "Request Greet handled with Greeting");
    }

    [Fact]
    public async Task InvokeVoidReachesTheHandler()
    {
        // A fresh Guid is used because PingHandler.Received is static and shared by every test, so
        // an earlier entry cannot match by chance.
        var name = Guid.NewGuid().ToString();

        await _invoker.InvokeVoid(new Ping { Name = name });

        Assert.Contains(name, PingHandler.Received);
        Assert.Contains(_log.Entries, x => x.Level == LogLevel.Information && x.Message == "Request Ping handled");
    }

    [Fact]
    public async Task AThrowingHandlerIsLoggedAndItsExceptionReachesTheCaller()
    {
        // A Greet with its default empty Name makes GreetHandler throw.
        var e = await Assert.ThrowsAsync<FaultException<EmptyNameFault>>(() => _invoker.Invoke<Greet, Greeting>(new Greet()));

        Assert.Equal("name is empty", e.Data.Message);
        // The comparison is by reference, so the logged exception must be the same instance the
        // caller receives.
        Assert.Contains(_log.Entries, x => x.Level == LogLevel.Error && x.Exception == e);
    }
}
