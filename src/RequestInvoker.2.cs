/*
 * Client side of a void request. It serializes the request, wraps it with the request type's
 * identifier in an envelope, and sends it over the gRPC channel. An empty reply means success. A
 * fault reply is decoded through the type register and rethrown as a typed FaultException.
 */
using System;
using System.Buffers;
using System.Buffers.Text;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Net.Client;
using EvraNix.DirectConnect.Grpc;
using ProtoBuf;
using Grpc = EvraNix.DirectConnect.Grpc;

namespace EvraNix.DirectConnect;

class RequestInvoker<TRequest> : IRequestHandler<TRequest>
{
    private readonly GrpcChannel _channel;
    readonly byte[] _messageId;
    readonly ArrayBufferWriter<byte> _buffer;
    private readonly TypeRegister _typeRegister;
    
    public RequestInvoker(GrpcChannel channel, TypeRegister typeRegister)
    {
        _channel = channel;
        _typeRegister = typeRegister;
        _messageId = typeof(TRequest).NameHash();
        _buffer = new ArrayBufferWriter<byte>();
    }
    public async Task Handle(TRequest request)
    {
        var client = new Grpc.RequestController.RequestControllerClient(_channel);
        _buffer.Clear();
        Serializer.Serialize(_buffer, request);

        // CopyFrom copies the bytes, so the envelope no longer depends on the reused buffer.
        var envelope = new ObjectEnvelope
        {
            Data = ByteString.CopyFrom(_buffer.WrittenSpan),
            MessageId = ByteString.CopyFrom(_messageId)
        };

        var reply = await client.SendVoidAsync(envelope);

        switch (reply.PayloadCase)
        {
            case Reply.PayloadOneofCase.Empty:
                return;
            case Reply.PayloadOneofCase.Fault:
                // The fault's MessageId bytes are read as a Guid, which needs exactly 16 bytes,
                // and the fault type is then looked up through GetRequiredType.
                var faultType = _typeRegister.GetRequiredType(new Guid(reply.Fault.MessageId.Span));
                var fault = Serializer.NonGeneric.Deserialize(faultType, reply.Fault.Data.Span);
                // Builds FaultException<faultType> through its one-argument constructor, so
                // callers can catch it by the fault's own type.
                throw (Exception)Activator.CreateInstance(typeof(FaultException<>).MakeGenericType(faultType), fault)!;
        
            default: 
                // Any other case, such as a result reply or no payload set, is rejected.
                throw new ArgumentOutOfRangeException();
        }
    }
}
