/*
 * Holds a channel-creating delegate that code resolving this object sets afterwards.
 */
using System;
using Grpc.Net.Client;

namespace EvraNix.DirectConnect;

class GrpcChannelScopeFactory
{
    internal Func<GrpcChannel> Factory;
}
