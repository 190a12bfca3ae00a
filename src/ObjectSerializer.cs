/*
 * Serializes an object with protobuf-net into a buffer reused within each async flow. The result
 * is tagged with the NameHash value of the object's type, which is cached per type.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using ProtoBuf;
// ReSharper disable InvokeAsExtensionMethod
#pragma warning disable CA1416

namespace EvraNix.DirectConnect;

class ObjectSerializer
{
    static readonly AsyncLocal<ArrayBufferWriter<byte>> _buffer = new();
    
    static readonly ConcurrentDictionary<Type, byte[]> _messageIdByType = new();
    public ObjectResult Serialize(object obj)
    {
        if(_buffer.Value == null)
            _buffer.Value = new ArrayBufferWriter<byte>();
        
        // The returned payload points into this shared buffer, so the next Serialize on the same
        // flow clears and overwrites it. Copy the payload before that point.
        _buffer.Value!.Clear();
        
        Serializer.Serialize(_buffer.Value!, obj);

        return new ObjectResult(_messageIdByType.GetOrAdd(obj.GetType(), x => x.NameHash()),
            _buffer.Value!.WrittenMemory);
    }
}
