/*
 * Lets code holding only an object call a typed handler. Each adapter casts the request to
 * TRequest, so a request of another type throws InvalidCastException, and responses come back as
 * object.
 */
using System.Threading.Tasks;

namespace EvraNix.DirectConnect;

class RequestHandlerAdapter<TRequest>(IRequestHandler<TRequest> handler) : IRequestHandlerAdapter
{
    public async Task Handle(object request)
    {
        await handler.Handle((TRequest)request);
    }
}

class RequestHandlerAdapter<TRequest, TResponse>(IRequestHandler<TRequest, TResponse> handler) : IRequestResponseHandlerAdapter<TRequest>
{
    public async Task<object> Handle(object request)
    {
        return await handler.Handle((TRequest)request);
    }
}
