/*
 * Message contracts and handlers that the tests call. Each message has a single protobuf field
 * numbered 1 that defaults to an empty string, so a Greet or Ping created without a Name carries
 * "". Either handler throws FaultException<EmptyNameFault> on an empty name, and the tests expect
 * that fault back with its message.
 */
using System.Collections.Concurrent;
using ProtoBuf;

namespace EvraNix.DirectConnect.Tests;

/// <summary>
/// The app under test: its messages and the handlers that AddDirectConnectServer finds.
/// </summary>
public static class TestApp
{
    [ProtoContract]
    public class Greet
    {
        [ProtoMember(1)] public string Name { get; set; } = "";
    }

    [ProtoContract]
    public class Greeting
    {
        [ProtoMember(1)] public string Text { get; set; } = "";
    }

    [ProtoContract]
    public class Ping
    {
        [ProtoMember(1)] public string Name { get; set; } = "";
    }

    [ProtoContract]
    public class EmptyNameFault
    {
        [ProtoMember(1)] public string Message { get; set; } = "";
    }

    public class GreetHandler : IRequestHandler<Greet, Greeting>
    {
        public Task<Greeting> Handle(Greet request)
        {
            if (request.Name == "")
                throw new FaultException<EmptyNameFault>(new EmptyNameFault { Message = "name is empty" });
            // There is no trailing "!", and the tests compare against this exact text.
            return Task.FromResult(new Greeting { Text = $"Hello, {request.Name}" });
        }
    }

    public class PingHandler : IRequestHandler<Ping>
    {
        /// <summary>
        /// The bag is static, so it is shared by every handler instance and every test class. Tests
        /// therefore look up unique names only.
        /// </summary>
        public static readonly ConcurrentBag<string> Received = new();

        public Task Handle(Ping request)
        {
            // The check runs before Add, so a faulted ping is never recorded.
            if (request.Name == "")
                throw new FaultException<EmptyNameFault>(new EmptyNameFault { Message = "ping without a name" });
            Received.Add(request.Name);
            return Task.CompletedTask;
        }
    }
}
