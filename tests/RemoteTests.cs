/*
 * Makes the same calls as the in-process tests, but over gRPC against one ServerFixture that all
 * tests in this class share. Results, void calls and faults from both handler kinds must cross the
 * wire, with the fault data deserialized on the client.
 */
using Grpc.Core;
using static EvraNix.DirectConnect.Tests.TestApp;

namespace EvraNix.DirectConnect.Tests;

public class RemoteTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task InvokeReturnsTheRemoteHandlersResult()
    {
        var greeting = await server.Invoker.Invoke<Greet, Greeting>(new Greet { Name = "Bob" });

        Assert.Equal("Hello, Bob", greeting.Text);
    }

    [Fact]
    public async Task InvokeVoidReachesTheRemoteHandler()
    {
        var name = Guid.NewGuid().ToString();

        await server.Invoker.InvokeVoid(new Ping { Name = name });

        // This check works because the server runs in the test process, so the handler fills the
        // same static bag.
        Assert.Contains(name, PingHandler.Received);
    }

    [Fact]
    public async Task AHandlersFaultReachesTheCallerWithItsData()
    {
        var e = await Assert.ThrowsAsync<FaultException<EmptyNameFault>>(() => server.Invoker.Invoke<Greet, Greeting>(new Greet()));
        Assert.Equal("name is empty", e.Data.Message);

        var voidFault = await Assert.ThrowsAsync<FaultException<EmptyNameFault>>(() => server.Invoker.InvokeVoid(new Ping()));
        Assert.Equal("ping without a name", voidFault.Data.Message);
    }

    [Fact]
    public async Task ARequestTypeTheServerDoesNotHoldFailsPromptly()
    {
        // No TestApp handler takes a string. WaitAsync caps the wait at ten seconds, so a hang
        // raises TimeoutException and the test fails instead of blocking.
        await Assert.ThrowsAsync<RpcException>(() => server.Invoker.Invoke<string, string>("who?").WaitAsync(TimeSpan.FromSeconds(10)));
    }
}
