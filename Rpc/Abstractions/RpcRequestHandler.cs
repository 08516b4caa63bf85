/*
 * Base for typed handlers: it deserializes the params element into TRequest with the web
 * serializer defaults, which use camelCase names and case-insensitive matching, then returns the
 * typed result boxed as object.
 */
using System.Text.Json;

namespace JsonRpcEndpointSample.Rpc.Abstractions;

public abstract class RpcRequestHandler<TRequest, TResponse> : IRpcRequestHandler
{
    public async Task<object?> HandleAsync(JsonElement parameters)
    {
        var request = parameters.Deserialize<TRequest>(JsonSerializerOptions.Web);
        return await HandleRequestAsync(request!);
    }

    protected abstract Task<TResponse> HandleRequestAsync(TRequest request);
}
