/*
 * Splits each incoming envelope into a message id, read as a Guid from its bytes, and a payload.
 * It passes both to the matching controller's Dispatch and turns the result into the gRPC Reply.
 */
using EvraNix.DirectConnect.Grpc;
using Grpc.Core;

namespace EvraNix.DirectConnect;

/// <summary>
/// The gRPC endpoint of RequestController: Send goes to RequestResponseController, SendVoid to
/// SingleRequestController.
/// </summary>
class RequestControllerService(RequestResponseController requestResponseController, SingleRequestController singleRequestController)
    : RequestController.RequestControllerBase
{
    public override async Task<Reply> Send(ObjectEnvelope request, ServerCallContext context)
    {
        // new Guid over a span throws ArgumentException unless the span holds exactly 16 bytes.
        return (await requestResponseController.Dispatch(new Guid(request.MessageId.Span), request.Data.Memory)).ToReply();
    }

    public override async Task<Reply> SendVoid(ObjectEnvelope request, ServerCallContext context)
    {
        return (await singleRequestController.Dispatch(new Guid(request.MessageId.Span), request.Data.Memory)).ToReply();
    }
}
