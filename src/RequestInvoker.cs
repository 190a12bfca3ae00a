/*
 * Client side of a request-response call. It serializes the request, tags it with the request
 * type's identifier, and sends it over the gRPC channel. It then decodes a result, returns default
 * for an empty reply, or rethrows a fault as a typed FaultException.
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

class RequestInvoker<TRequest, TResponse> : IRequestHandler<TRequest, TResponse>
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


    public async Task<TResponse> Handle(TRequest request)
    {
        var client = new Grpc.RequestController.RequestControllerClient(_channel);
        _buffer.Clear();
        Serializer.Serialize(_buffer, request);

        var envelope = new ObjectEnvelope
        {
            Data = ByteString.CopyFrom(_buffer.WrittenSpan),
            MessageId = ByteString.CopyFrom(_messageId)
        };

        var reply = await client.SendAsync(envelope);

        switch (reply.PayloadCase)
        {
            case Reply.PayloadOneofCase.Result:
                // The type to decode comes from the reply's own MessageId, looked up in the
                // register, not from TResponse.
                var data = Serializer.NonGeneric.Deserialize(_typeRegister.GetRequiredType(new Guid(reply.Result.MessageId.Span)), reply.Result.Data.Span);
                // A decoded object that is not a TResponse becomes default rather than an error.
                // For example, a caller expecting int gets 0, and a caller expecting a class gets
                // null.
                return data is TResponse result ? result : default(TResponse)!;
            case Reply.PayloadOneofCase.Empty:
                // The server sends an empty reply when the handler returns null, so that case maps
                // back to default here.
                return default(TResponse)!;
            case Reply.PayloadOneofCase.Fault:
                var faultType = _typeRegister.GetRequiredType(new Guid(reply.Fault.MessageId.Span));
                var fault = Serializer.NonGeneric.Deserialize(faultType, reply.Fault.Data.Span);
                // The fault data is wrapped in FaultException<faultType> and thrown, so callers
                // can catch it by the fault's type.
                throw (Exception)Activator.CreateInstance(typeof(FaultException<>).MakeGenericType(faultType), fault)!;
        
            default: 
                // A reply with no payload case set is rejected.
                throw new ArgumentOutOfRangeException();
            
        }
    }
}
