namespace EvraNix.DirectConnect;

/// <summary>
/// Keyed by the request type alone, so RequestResponseController can resolve it without knowing
/// the response type.
/// </summary>
interface IRequestResponseHandlerAdapter<TRequest> : IRequestResponseHandlerAdapter
{
}
