/*
 * The three ways a call can end: no value, an object, or a fault.
 */
namespace EvraNix.DirectConnect;

enum InvocationResultType
{
    Void,
    Object,
    Fault
}
