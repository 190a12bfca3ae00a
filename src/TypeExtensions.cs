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
}
