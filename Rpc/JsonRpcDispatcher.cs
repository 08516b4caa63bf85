/*
 * Checks a JSON-RPC request, resolves the handler keyed by its method name from the request's
 * service scope, and wraps the handler's result, or its exception message, in a response that
 * echoes the request id.
 */
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Rpc;

public sealed class JsonRpcDispatcher : IJsonRpcDispatcher
{
    private readonly IServiceProvider _serviceProvider;

    public JsonRpcDispatcher(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task<JsonRpcResponse> DispatchAsync(JsonRpcRequest request)
    {
        // A wrong or missing version or a blank method answers -32600; like every error here it is
        // still a normal HTTP 200 body.
        if (request.JsonRpc != "2.0" || string.IsNullOrWhiteSpace(request.Method))
        {
            return JsonRpcResponse.CreateError(request.Id, -32600, "Invalid Request");
        }

        // Returns null when no handler was registered under that key, which becomes -32601.
        var handler = _serviceProvider.GetKeyedService<IRpcRequestHandler>(request.Method);

        if (handler is null)
        {
            return JsonRpcResponse.CreateError(request.Id, -32601, "Method not found");
        }

        try
        {
            var handlerResult = await handler.HandleAsync(request.Params);
            return JsonRpcResponse.CreateResult(request.Id, handlerResult);
        }
        catch (Exception exception)
        {
            return JsonRpcResponse.CreateError(request.Id, -32603, exception.Message);
        }
    }
}
