/*
 * Routes JSON-RPC requests either to built-in protocol methods or to named tool handlers, and
 * wraps every outcome in a JsonRpcResponse. DispatchAsync checks the version marker and the method
 * name, then branches to initialize, tools/list or tools/call. Any other method gets the standard
 * -32601 error. A tool call needs a match in the injected descriptor list and a keyed
 * IRpcRequestHandler registered under the same name. An exception from a handler becomes a result
 * flagged isError rather than a JSON-RPC error.
 */
using System.Text.Json;
using JsonRpcEndpointSample.Rpc;
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Mcp;

public sealed class McpDispatcher : IMcpDispatcher
{
    private readonly IServiceProvider _serviceProvider;
    private readonly IEnumerable<RpcToolDescriptor> _toolDescriptors;

    public McpDispatcher(
        IServiceProvider serviceProvider,
        IEnumerable<RpcToolDescriptor> toolDescriptors)
    {
        _serviceProvider = serviceProvider;
        _toolDescriptors = toolDescriptors;
    }

    public async Task<JsonRpcResponse> DispatchAsync(JsonRpcRequest request)
    {
        // Only the exact string "2.0" passes. A missing or different version gets -32600, with the
        // request's id echoed back.
        if (request.JsonRpc != "2.0")
        {
            return JsonRpcResponse.CreateError(request.Id, -32600, "Invalid Request");
        }

        // Null, empty or whitespace-only method names are rejected with the same -32600 code
        // before any routing happens.
        if (string.IsNullOrWhiteSpace(request.Method))
        {
            return JsonRpcResponse.CreateError(request.Id, -32600, "Invalid Request");
        }

        // Method names use ordinal, case-sensitive equality, so "Initialize" falls through to
        // -32601.
        if (request.Method == "initialize")
        {
            return CreateInitializeResponse(request);
        }

        if (request.Method == "tools/list")
        {
            return CreateToolsListResponse(request);
        }

        if (request.Method == "tools/call")
        {
            return await CreateToolsCallResponseAsync(request);
        }

        return JsonRpcResponse.CreateError(request.Id, -32601, "Method not found");
    }

    /// <summary>
    /// Builds a fixed reply that advertises the tools capability with listChanged set to false. It
    /// reads no request params.
    /// </summary>
    private static JsonRpcResponse CreateInitializeResponse(JsonRpcRequest request)
    {
        var result = new Dictionary<string, object?>
        {
            ["protocolVersion"] = "2025-11-25",
            ["capabilities"] = new Dictionary<string, object?>
            {
                ["tools"] = new Dictionary<string, object?>
                {
                    ["listChanged"] = false
                }
            },
            ["serverInfo"] = new Dictionary<string, object?>
            {
                ["name"] = "JsonRpcEndpointSample",
                ["version"] = "1.0.0"
            }
        };

        return JsonRpcResponse.CreateResult(request.Id, result);
    }

    private JsonRpcResponse CreateToolsListResponse(JsonRpcRequest request)
    {
        var tools = new List<Dictionary<string, object?>>();

        // Sorting by Name keeps the listing order independent of registration order. Each entry
        // exposes the descriptor's schema and maps IsReadOnly to the readOnlyHint annotation.
        foreach (var toolDescriptor in _toolDescriptors.OrderBy(toolDescriptor => toolDescriptor.Name))
        {
            tools.Add(new Dictionary<string, object?>
            {
                ["name"] = toolDescriptor.Name,
                ["description"] = toolDescriptor.Description,
                ["inputSchema"] = toolDescriptor.InputSchema,
                ["annotations"] = new Dictionary<string, object?>
                {
                    ["readOnlyHint"] = toolDescriptor.IsReadOnly
                }
            });
        }

        var result = new Dictionary<string, object?>
        {
            ["tools"] = tools
        };

        return JsonRpcResponse.CreateResult(request.Id, result);
    }

    private async Task<JsonRpcResponse> CreateToolsCallResponseAsync(JsonRpcRequest request)
    {
        // Params must be a JSON object, such as {"name":"x","arguments":{}}. Arrays or absent
        // params give -32602.
        if (request.Params.ValueKind != JsonValueKind.Object)
        {
            return JsonRpcResponse.CreateError(request.Id, -32602, "Invalid params");
        }

        if (!request.Params.TryGetProperty("name", out var nameElement))
        {
            return JsonRpcResponse.CreateError(request.Id, -32602, "Missing tool name");
        }

        var toolName = nameElement.GetString();
        if (string.IsNullOrWhiteSpace(toolName))
        {
            return JsonRpcResponse.CreateError(request.Id, -32602, "Missing tool name");
        }

        // A tool must pass two lookups: an ordinal name match among the descriptors, then a keyed
        // handler under that same name. Failing either gives the same "Unknown tool" error.
        var toolDescriptor = _toolDescriptors.FirstOrDefault(
            descriptor => string.Equals(descriptor.Name, toolName, StringComparison.Ordinal));

        if (toolDescriptor is null)
        {
            return JsonRpcResponse.CreateError(request.Id, -32602, "Unknown tool");
        }

        var handler = _serviceProvider.GetKeyedService<IRpcRequestHandler>(toolName);

        if (handler is null)
        {
            return JsonRpcResponse.CreateError(request.Id, -32602, "Unknown tool");
        }

        JsonElement arguments;
        if (request.Params.TryGetProperty("arguments", out var argumentsElement))
        {
            arguments = argumentsElement;
        }
        else
        {
            // Without an arguments property the handler receives an empty object. Clone detaches
            // the element from the document, so it stays valid after the using disposes it.
            using var emptyArgumentsDocument = JsonDocument.Parse("{}");
            arguments = emptyArgumentsDocument.RootElement.Clone();
        }

        // Handler failures are reported inside a successful JSON-RPC result, so the caller sees
        // the exception message as tool output.
        try
        {
            var handlerResult = await handler.HandleAsync(arguments);
            return CreateSuccessfulToolCallResponse(request, handlerResult);
        }
        catch (Exception exception)
        {
            return CreateFailedToolCallResponse(request, exception.Message);
        }
    }

    private static JsonRpcResponse CreateSuccessfulToolCallResponse(
        JsonRpcRequest request,
        object? handlerResult)
    {
        // The result is sent twice: as JSON text in content and as the raw object under
        // structuredContent. A null result serializes to the text "null".
        var serializedResult = JsonSerializer.Serialize(handlerResult);
        var content = new List<Dictionary<string, object?>>
        {
            new()
            {
                ["type"] = "text",
                ["text"] = serializedResult
            }
        };

        var result = new Dictionary<string, object?>
        {
            ["content"] = content,
            ["structuredContent"] = handlerResult,
            ["isError"] = false
        };

        return JsonRpcResponse.CreateResult(request.Id, result);
    }

    private static JsonRpcResponse CreateFailedToolCallResponse(
        JsonRpcRequest request,
        string message)
    {
        var content = new List<Dictionary<string, object?>>
        {
            new()
            {
                ["type"] = "text",
                ["text"] = message
            }
        };

        // Failure results carry only the message text and omit structuredContent.
        var result = new Dictionary<string, object?>
        {
            ["content"] = content,
            ["isError"] = true
        };

        return JsonRpcResponse.CreateResult(request.Id, result);
    }
}
