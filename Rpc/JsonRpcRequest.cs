/*
 * Body bound by both endpoints; Params stays an unparsed JSON element for the handler to read, and
 * Id may be any JSON value.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonRpcEndpointSample.Rpc;

public sealed class JsonRpcRequest
{
    [JsonPropertyName("jsonrpc")]
    public string? JsonRpc { get; set; }

    public string? Method { get; set; }

    public JsonElement Params { get; set; }

    public JsonElement? Id { get; set; }
}
