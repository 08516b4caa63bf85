/*
 * Response envelope built only through the two factories, each setting Result or Error; a null
 * Result or Error is left out of the JSON.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonRpcEndpointSample.Rpc;

public sealed class JsonRpcResponse
{
    [JsonPropertyName("jsonrpc")]
    public string JsonRpc { get; } = "2.0";

    /// <summary>
    /// Id has no ignore condition, so it is written as null when the request carried none.
    /// </summary>
    public JsonElement? Id { get; private init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public object? Result { get; private init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public Dictionary<string, object?>? Error { get; private init; }

    public static JsonRpcResponse CreateResult(JsonElement? id, object? result)
    {
        return new JsonRpcResponse
        {
            Id = id,
            Result = result
        };
    }

    /// <summary>
    /// Error is a dictionary so it serializes as an object with exactly the code and message keys.
    /// </summary>
    public static JsonRpcResponse CreateError(JsonElement? id, int code, string message)
    {
        return new JsonRpcResponse
        {
            Id = id,
            Error = new Dictionary<string, object?>
            {
                ["code"] = code,
                ["message"] = message
            }
        };
    }
}
