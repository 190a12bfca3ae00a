/*
 * Hands out a request invoker for the server at the given URL.
 */
namespace EvraNix.DirectConnect;

public interface IRequestInvokerPool
{
    IRequestInvoker Get(string url);
}
