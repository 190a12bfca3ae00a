/*
 * Server side of void request dispatch. It finds the request type by id, deserializes it, and runs
 * the matching adapter resolved from DI. It reports Void on success, or the serialized fault data
 * when a FaultException is thrown.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ProtoBuf;

// ReSharper disable InvokeAsExtensionMethod

namespace EvraNix.DirectConnect;

class SingleRequestController
{
    private readonly IServiceProvider _serviceProvider;
    private readonly TypeRegister _typeRegister;
    readonly ConcurrentDictionary<Type, Type> _adapterTypeByMessageType = new();
    readonly ObjectSerializer _objectSerializer = new ObjectSerializer();
    
    public SingleRequestController(IServiceProvider serviceProvider, TypeRegister typeRegister)
    {
        _serviceProvider = serviceProvider;
        _typeRegister = typeRegister;
    }
   
    public async Task<InvocationResult> Dispatch(Guid messageId, ReadOnlyMemory<byte> data)
    {
        var type = _typeRegister.GetRequiredType(messageId);
        // Lookup and decoding happen before the try, so their failures propagate rather than
        // returning a fault.
        var request = Serializer.NonGeneric.Deserialize(type, data);

        // Closes the concrete RequestHandlerAdapter class over the request type, caching it per
        // type, so that class must be registered in DI for each request type.
        var adapterType = _adapterTypeByMessageType.GetOrAdd(type, x=> typeof(RequestHandlerAdapter<>).MakeGenericType(x));
        var adapter = (IRequestHandlerAdapter)_serviceProvider.GetRequiredService(adapterType);

        try
        {
            await adapter.Handle(request);
            // A void request that completes always reports the Void kind, with no payload.
            return new InvocationResult(InvocationResultType.Void);
        }
        catch (FaultException ex)
        {
            // Only FaultException is converted into a fault result. Other exceptions leave
            // Dispatch unchanged.
            return new InvocationResult(InvocationResultType.Fault, _objectSerializer.Serialize(ex.GetFaultData()));
        }
    }
}
