/*
 * Server side of request-response dispatch. It finds the request type by its id, deserializes the
 * body, and resolves the closed IRequestResponseHandlerAdapter from DI. It then runs the adapter
 * and packs the result, or any FaultException data, into an InvocationResult.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ProtoBuf;

namespace EvraNix.DirectConnect;

class RequestResponseController
{
    private readonly IServiceProvider _serviceProvider;
    private readonly TypeRegister _typeRegister;
    readonly ObjectSerializer _objectSerializer = new ObjectSerializer();
    readonly ConcurrentDictionary<Type, Type> _adapterTypeByMessageType = new();

   
    public RequestResponseController(IServiceProvider serviceProvider, TypeRegister typeRegister)
    {
        _serviceProvider = serviceProvider;
        _typeRegister = typeRegister;
    }
   
    public async Task<InvocationResult> Dispatch(Guid messageId, ReadOnlyMemory<byte> data)
    {
        var type = _typeRegister.GetRequiredType(messageId);
        // Lookup and decoding run outside the try, so their failures propagate to the caller
        // instead of becoming fault replies.
        var request = Serializer.NonGeneric.Deserialize(type, data);

        // The closed adapter interface type is built once per request type and then reused.
        var adapterType = _adapterTypeByMessageType.GetOrAdd(type, x=> typeof(IRequestResponseHandlerAdapter<>).MakeGenericType(x));
        // The cast succeeds only if the resolved service also implements the non-generic adapter
        // interface.
        var adapter = (IRequestResponseHandlerAdapter)_serviceProvider.GetRequiredService(adapterType);

        try
        {
            var result = await adapter.Handle(request);
            // A null result has no type to tag, so it goes back as the empty reply.
            if (result == null)
                return new InvocationResult(InvocationResultType.Void);
            // The payload points into the serializer's per-flow buffer, so it must be copied, as
            // ToReply does, before the next serialization on this flow.
            return new InvocationResult(InvocationResultType.Object, _objectSerializer.Serialize(result));
        }
        catch (FaultException ex)
        {
            // Only FaultException becomes a fault reply. Any other exception propagates out of
            // Dispatch.
            return new InvocationResult(InvocationResultType.Fault, _objectSerializer.Serialize(ex.GetFaultData()));
        }
    }
}
