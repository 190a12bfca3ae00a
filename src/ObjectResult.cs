/*
 * Pairs a type identifier's bytes with one object's serialized payload.
 */
using System;

namespace EvraNix.DirectConnect;

readonly record struct ObjectResult(ReadOnlyMemory<byte> MessageId, ReadOnlyMemory<byte> Payload);
