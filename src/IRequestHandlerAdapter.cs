/*
 * Takes a request typed only as object and completes with no result.
 */
namespace EvraNix.DirectConnect;

interface IRequestHandlerAdapter
{
    Task Handle(object request);
}
