/*
 * Runs the library's server and a client in one process: the server picks up the handlers in this
 * assembly, Kestrel serves HTTP/2 only, and the client pool supplies an invoker for the server's
 * first bound address. Each name is sent first as a Greet, which returns a response, and then as a
 * Visit, which returns nothing. A handler fault comes back as FaultException<NameFault> and is
 * printed, so the loop moves on to the next name.
 */
using EvraNix.DirectConnect;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using ProtoBuf;

// Starts the server at --urls (http://127.0.0.1 on a free port by default), then calls its
// handlers over gRPC through the client pool for each name given on the command line.
var builder = WebApplication.CreateBuilder(args);
// Port 0 lets the OS choose a free port, and app.Urls reports the real port once StartAsync has
// run.
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://127.0.0.1:0");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
// gRPC runs on HTTP/2, and a plain-text endpoint cannot negotiate the protocol, so every endpoint
// is set to HTTP/2 only.
builder.WebHost.ConfigureKestrel(x => x.ConfigureEndpointDefaults(l => l.Protocols = HttpProtocols.Http2));
builder.Services.AddDirectConnectServer(typeof(Program).Assembly);
var app = builder.Build();
app.MapDirectConnect();
await app.StartAsync();

await using (var client = new ServiceCollection().AddDirectConnectClient(typeof(Program).Assembly).BuildServiceProvider())
{
    var invoker = client.GetRequiredService<IRequestInvokerPool>().Get(app.Urls.First());
    var names = args.Where((x, i) => !x.StartsWith("--") && (i == 0 || !args[i - 1].StartsWith("--") || args[i - 1].Contains('=')));
    foreach (var name in names)
    {
        try
        {
            var greeting = await invoker.Invoke<Greet, Greeting>(new Greet { Name = name });
            Console.WriteLine(greeting.Text);
            // A Visit is sent only after its Greet succeeded, because a fault jumps straight to
            // the catch.
            await invoker.InvokeVoid(new Visit { Name = name });
        }
        catch (FaultException<NameFault> e)
        {
            Console.WriteLine($"Fault: {e.Data.Message}");
        }
    }
}
await app.StopAsync();

[ProtoContract]
class Greet
{
    [ProtoMember(1)] public string Name { get; set; } = "";
}

[ProtoContract]
class Greeting
{
    [ProtoMember(1)] public string Text { get; set; } = "";
}

[ProtoContract]
class Visit
{
    [ProtoMember(1)] public string Name { get; set; } = "";
}

[ProtoContract]
class NameFault
{
    [ProtoMember(1)] public string Message { get; set; } = "";
}

class GreetHandler : IRequestHandler<Greet, Greeting>
{
    public Task<Greeting> Handle(Greet request)
    {
        if (request.Name == "")
            throw new FaultException<NameFault>(new NameFault { Message = "a name is needed" });
        return Task.FromResult(new Greeting { Text = $"Hello, {request.Name}!" });
    }
}

class VisitHandler : IRequestHandler<Visit>
{
    public Task Handle(Visit request)
    {
        Console.WriteLine($"Visit handler ran for {request.Name}");
        return Task.CompletedTask;
    }
}
