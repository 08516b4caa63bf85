/*
 * Registers one keyed transient handler per class marked with the RPC method attribute, keyed by
 * its method name, and adds a tool descriptor for each class also marked for MCP exposure. Both
 * POST endpoints bind the body as a JSON-RPC request and return whatever their scoped dispatcher
 * answers.
 */
using System.Reflection;
using JsonRpcEndpointSample.Mcp;
using JsonRpcEndpointSample.Rpc;
using JsonRpcEndpointSample.Rpc.Abstractions;

var builder = WebApplication.CreateBuilder(args);

foreach (var handlerType in typeof(Program).Assembly.GetTypes())
{
    var method = handlerType.GetCustomAttribute<RpcMethodAttribute>();
    if (method is null)
    {
        continue;
    }

    builder.Services.AddKeyedTransient(typeof(IRpcRequestHandler), method.Name, handlerType);

    if (handlerType.GetCustomAttribute<ExposeAsMcpToolAttribute>() is null)
    {
        continue;
    }

    // The request type is read as the first generic argument of the direct base class, so an
    // exposed handler must derive directly from RpcRequestHandler<TRequest, TResponse>.
    var requestType = handlerType.BaseType!.GetGenericArguments()[0];
    builder.Services.AddSingleton(new RpcToolDescriptor(method, requestType));
}

builder.Services.AddScoped<IJsonRpcDispatcher, JsonRpcDispatcher>();
builder.Services.AddScoped<IMcpDispatcher, McpDispatcher>();

var app = builder.Build();

app.MapPost("/rpc", (JsonRpcRequest request, IJsonRpcDispatcher dispatcher) => dispatcher.DispatchAsync(request));
app.MapPost("/mcp", (JsonRpcRequest request, IMcpDispatcher dispatcher) => dispatcher.DispatchAsync(request));

app.Run();
