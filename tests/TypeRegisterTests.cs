/*
 * Checks TypeRegister lookups over this test assembly. A Guid built from a type's NameHash must
 * map back to that type. An id for a type outside the assembly must throw with the id in the
 * message.
 */
namespace EvraNix.DirectConnect.Tests;

public class TypeRegisterTests
{
    readonly TypeRegister _register = new(typeof(TypeRegisterTests).Assembly);

    [Fact]
    public void RegisteredIdGivesBackItsType()
    {
        Assert.Equal(typeof(TypeRegisterTests), _register.GetRequiredType(new Guid(typeof(TypeRegisterTests).NameHash())));
    }

    [Fact]
    public void UnknownIdThrows()
    {
        var id = new Guid(typeof(string).NameHash());
        var e = Assert.Throws<InvalidResultWhenTryingToGetRequiredType>(() => _register.GetRequiredType(id));
        Assert.Contains(id.ToString(), e.Message);
    }
}
