/*
 * Takes a request typed only as object and returns its response as an object.
 */
namespace EvraNix.DirectConnect;

interface IRequestResponseHandlerAdapter
{
    Task<object> Handle(object request);
}
