/*
 * Contract for turning one JSON-RPC request into one response.
 */
using JsonRpcEndpointSample.Rpc;

namespace JsonRpcEndpointSample.Mcp;

public interface IMcpDispatcher
{
    Task<JsonRpcResponse> DispatchAsync(JsonRpcRequest request);
}
