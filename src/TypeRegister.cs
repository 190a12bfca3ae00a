using System.Reflection;

namespace EvraNix.DirectConnect;

/// <summary>
/// Maps the message id (NameHash) of every type in the given assemblies back to the type.
/// </summary>
class TypeRegister(params Assembly[] assemblies)
{
    readonly Dictionary<Guid, Type> _types = assemblies.SelectMany(x => x.GetTypes())
        .DistinctBy(x => x.FullName).ToDictionary(x => new Guid(x.NameHash()));

    public Type GetRequiredType(Guid messageId)
    {
        if (_types.TryGetValue(messageId, out var type))
            return type;
        throw new InvalidResultWhenTryingToGetRequiredType($"No type is registered for message id {messageId}.");
    }
}
