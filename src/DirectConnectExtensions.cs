using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Grpc.Net.Client;
using Microsoft.Extensions.DependencyInjection;

namespace EvraNix.DirectConnect;

public static class DirectConnectExtensions
{
    /// <summary>
    /// Registers the gRPC service and every handler class in the assemblies, each wrapped in its
    /// Logger aspect, and IRequestInvoker to run them in-process.
    /// </summary>
    public static IServiceCollection AddDirectConnectServer(this IServiceCollection services, params Assembly[] assemblies)
    {
        services.AddGrpc();
        services.AddSingleton(new TypeRegister(assemblies));
        services.AddScoped<SingleRequestController>();
        services.AddScoped<RequestResponseController>();
        services.AddScoped(typeof(RequestHandlerAdapter<>));
        foreach (var type in assemblies.SelectMany(x => x.GetTypes()).Where(x => x is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: false }))
        {
            var handler = type.GetImplementedInterface(typeof(IRequestHandler<>));
            if (handler.IsImplemented)
                services.AddHandler(handler, typeof(LoggerRequestAspect<>).MakeGenericType(handler.ArgumentType));

            var responseHandler = type.GetImplementedInterface(typeof(IRequestHandler<,>));
            if (responseHandler.IsImplemented)
            {
                var arguments = responseHandler.ConcreteInterface.GetGenericArguments();
                services.AddHandler(responseHandler, typeof(LoggerRequestResponseAspect<,>).MakeGenericType(arguments));
                services.AddScoped(typeof(IRequestResponseHandlerAdapter<>).MakeGenericType(responseHandler.ArgumentType),
                    typeof(RequestHandlerAdapter<,>).MakeGenericType(arguments));
            }
        }
        services.AddScoped<IRequestInvoker, RequestInvoker>();
        return services;
    }

    /// <summary>
    /// Registers the pool and the remote RequestInvoker classes, and no handler, so every call
    /// through the pool goes over a GrpcChannel to the pool's URL.
    /// </summary>
    public static IServiceCollection AddDirectConnectClient(this IServiceCollection services, params Assembly[] assemblies)
    {
        services.AddSingleton(new TypeRegister(assemblies));
        services.AddSingleton<IRequestInvokerPool, RequestInvokerPool>();
        services.AddScoped<GrpcChannelScopeFactory>();
        services.AddScoped<GrpcChannel>(x => x.GetRequiredService<GrpcChannelScopeFactory>().Factory());
        services.AddTransient(typeof(IRequestHandler<>), typeof(RequestInvoker<>));
        services.AddTransient(typeof(IRequestHandler<,>), typeof(RequestInvoker<,>));
        services.AddScoped<IRequestInvoker, RequestInvoker>();
        return services;
    }

    public static void MapDirectConnect(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapGrpcService<RequestControllerService>();
    }

    /// <summary>
    /// The handler's interface resolves to the handler class wrapped in the aspect; the aspect's
    /// logger comes from the provider.
    /// </summary>
    static void AddHandler(this IServiceCollection services, ImplementedInterface handler, Type aspectType)
    {
        services.AddScoped(handler.ImplementationType);
        services.AddScoped(handler.ConcreteInterface,
            x => ActivatorUtilities.CreateInstance(x, aspectType, x.GetRequiredService(handler.ImplementationType)));
    }
}
