/*
 * Contract the dispatchers resolve by method name and call with the raw params element.
 */
using System.Text.Json;

namespace JsonRpcEndpointSample.Rpc.Abstractions;

public interface IRpcRequestHandler
{
    Task<object?> HandleAsync(JsonElement parameters);
}
