/*
 * Converts an InvocationResult into the gRPC Reply message, choosing the oneof case from the
 * result kind and copying the tagged bytes into it.
 */
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using EvraNix.DirectConnect.Grpc;

namespace EvraNix.DirectConnect;

static class RetFactory
{
    public static Reply ToReply(this InvocationResult ret)
    {
        switch (ret.Type)
        {
            case InvocationResultType.Void:
                return new Reply { Empty = new() };
            case InvocationResultType.Object:
                // An Object result must carry Result. Reading Value on a null nullable throws
                // InvalidOperationException.
                ObjectResult result= ret.Result!.Value;
                // CopyFrom copies the bytes, so the reply stays valid after the serializer's
                // shared buffer is overwritten.
                return new Reply
                {
                    Result = new()
                    {
                        Data = ByteString.CopyFrom(result.Payload.Span),
                        MessageId = ByteString.CopyFrom(result.MessageId.Span)
                    }
                };
            case InvocationResultType.Fault:
                // Fault bytes are read from Result, not from the Exception field, matching how
                // both controllers build fault results.
                ObjectResult fault= ret.Result!.Value;
                return new Reply
                {
                    Fault = new()
                    {
                        Data = ByteString.CopyFrom(fault.Payload.Span),
                        MessageId = ByteString.CopyFrom(fault.MessageId.Span)
                    }
                };
            
            default:
                // An unknown result kind has no reply form.
                throw new ArgumentOutOfRangeException();
        }
    }
}
