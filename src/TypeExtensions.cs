using System.Security.Cryptography;
using System.Text;

namespace EvraNix.DirectConnect;

static class TypeExtensions
{
    /// <summary>
    /// The 16-byte MD5 of the type's full name, so one type gets one message id in every process.
    /// </summary>
    public static byte[] NameHash(this Type type)
    {
        return MD5.HashData(Encoding.UTF8.GetBytes(type.FullName!));
    }

    /// <summary>
    /// The first closed form of the open generic interface that the type implements, or a default
    /// instance when it implements none.
    /// </summary>
    public static ImplementedInterface GetImplementedInterface(this Type type, Type openInterface)
    {
        var concrete = type.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == openInterface);
        if (concrete == null)
            return default;
        return new ImplementedInterface
        {
            ArgumentType = concrete.GetGenericArguments()[0],
            ConcreteInterface = concrete,
            ImplementationType = type
        };
    }
}
