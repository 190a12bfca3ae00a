/*
 * Describes an interface found on an implementation type. A default instance has a null argument
 * type, so it reports not implemented.
 */
using System;
namespace EvraNix.DirectConnect;

public struct ImplementedInterface
{
    public bool IsImplemented => ArgumentType != null;
    public required Type ArgumentType { get; init; }
    public required Type ConcreteInterface { get; init; }
    public required Type ImplementationType { get; init; }
}
