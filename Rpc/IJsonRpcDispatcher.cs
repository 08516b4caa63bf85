/*
 * Contract for turning one JSON-RPC request into one response.
 */
namespace JsonRpcEndpointSample.Rpc;

public interface IJsonRpcDispatcher
{
    Task<JsonRpcResponse> DispatchAsync(JsonRpcRequest request);
}
