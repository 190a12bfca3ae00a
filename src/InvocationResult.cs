/*
 * Carries a dispatch outcome: its kind, plus optional serialized object bytes or exception bytes.
 */
using System;

namespace EvraNix.DirectConnect;

readonly record struct InvocationResult(InvocationResultType Type, ObjectResult? Result=null, ReadOnlyMemory<byte>? Exception = null);
