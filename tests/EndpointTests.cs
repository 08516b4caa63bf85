/*
 * Integration tests that start the app in memory with WebApplicationFactory, post raw JSON bodies
 * to both endpoints and inspect the parsed reply; one test builds a tool descriptor directly. They
 * depend on the handlers the assembly scan finds, a shipment search and a bank deposit. Both
 * deposit tests expect a new balance of 1025.50 after depositing 25.50, that is 1000 plus 25.50,
 * against the same app instance, so a balance that carried over between requests would break one
 * of them.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using JsonRpcEndpointSample.Rpc;
using JsonRpcEndpointSample.Rpc.Abstractions;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace JsonRpcEndpointSample.Tests;

public sealed class EndpointTests : IClassFixture<WebApplicationFactory<Program>>
{
    private readonly HttpClient _client;

    /// <summary>
    /// IClassFixture shares one factory, and therefore one running app, across every test in the
    /// class.
    /// </summary>
    public EndpointTests(WebApplicationFactory<Program> factory)
    {
        _client = factory.CreateClient();
    }

    [Fact]
    public async Task ShipmentSearchOnRpcAnswersTheShipmentWithTheRequestId()
    {
        // Id 7 rather than 1 shows the response echoes the request id instead of a constant.
        var response = await PostAsync("/rpc", """{"jsonrpc":"2.0","id":7,"method":"Shipment.Search","params":{"trackingNumber":"1Z999"}}""");

        Assert.Equal(7, response.GetProperty("id").GetInt32());
        var result = response.GetProperty("result");
        Assert.Equal("1Z999", result.GetProperty("trackingNumber").GetString());
        Assert.Equal("In Transit", result.GetProperty("status").GetString());
        Assert.Equal("Phoenix, AZ", result.GetProperty("currentLocation").GetString());
    }

    [Fact]
    public async Task BankMakeDepositOnRpcAnswersTheNewBalance()
    {
        var response = await PostAsync("/rpc", """{"jsonrpc":"2.0","id":1,"method":"Bank.MakeDeposit","params":{"accountNumber":"ACC-1","amount":25.50}}""");

        var result = response.GetProperty("result");
        Assert.Equal(25.50m, result.GetProperty("depositedAmount").GetDecimal());
        Assert.Equal(1025.50m, result.GetProperty("newBalance").GetDecimal());
    }

    [Fact]
    public async Task InitializeOnMcpAnswersTheProtocolVersionAndServer()
    {
        var response = await PostAsync("/mcp", """{"jsonrpc":"2.0","id":1,"method":"initialize","params":{}}""");

        var result = response.GetProperty("result");
        // The protocol version is compared as a literal string, so changing what the server
        // advertises means updating this expectation.
        Assert.Equal("2025-11-25", result.GetProperty("protocolVersion").GetString());
        Assert.Equal("JsonRpcEndpointSample", result.GetProperty("serverInfo").GetProperty("name").GetString());
        Assert.Equal("1.0.0", result.GetProperty("serverInfo").GetProperty("version").GetString());
    }

    [Fact]
    public async Task ToolsListOnMcpListsOnlyTheExposedHandlerWithItsSchema()
    {
        // No params member is sent, so Params is an undefined JsonElement and tools/list must work
        // without reading it.
        var response = await PostAsync("/mcp", """{"jsonrpc":"2.0","id":1,"method":"tools/list"}""");

        // Assert.Single fails if any other handler is also exposed, so only Bank.MakeDeposit may
        // carry the MCP attribute.
        var tool = Assert.Single(response.GetProperty("result").GetProperty("tools").EnumerateArray());
        Assert.Equal("Bank.MakeDeposit", tool.GetProperty("name").GetString());
        Assert.False(tool.GetProperty("annotations").GetProperty("readOnlyHint").GetBoolean());
        var schema = tool.GetProperty("inputSchema");
        var properties = schema.GetProperty("properties");
        Assert.Equal("string", properties.GetProperty("accountNumber").GetProperty("type").GetString());
        Assert.Equal("number", properties.GetProperty("amount").GetProperty("type").GetString());
        // Compared as a double because the schema writes Minimum as a double.
        Assert.Equal(0.01, properties.GetProperty("amount").GetProperty("minimum").GetDouble());
        // Required names are compared in order, so reordering the request type's properties would
        // change this list.
        Assert.Equal(["accountNumber", "amount"], schema.GetProperty("required").EnumerateArray().Select(name => name.GetString()));
    }

    [Fact]
    public void ToolSchemaGivesOptionalNullablePropertiesTheirValueType()
    {
        // Built without HTTP; the nested OptionalRequest supplies int? and bool? properties to
        // check that the Nullable unwrapping picks integer and boolean.
        var descriptor = new RpcToolDescriptor(new RpcMethodAttribute("Test.Optional"), typeof(OptionalRequest));

        var properties = (Dictionary<string, object?>)descriptor.InputSchema["properties"]!;
        Assert.Equal("integer", ((Dictionary<string, object?>)properties["count"]!)["type"]);
        Assert.Equal("boolean", ((Dictionary<string, object?>)properties["urgent"]!)["type"]);
    }

    [Fact]
    public async Task ToolsCallOnMcpAnswersTheDepositOrTheHandlersError()
    {
        var response = await PostAsync("/mcp", """{"jsonrpc":"2.0","id":1,"method":"tools/call","params":{"name":"Bank.MakeDeposit","arguments":{"accountNumber":"ACC-1","amount":25.50}}}""");
        // The string "lots" cannot become a number, so deserialization throws; on the MCP path
        // that is expected to come back as a tool result with isError set, whose text names the
        // amount field, not as a JSON-RPC error.
        var failed = await PostAsync("/mcp", """{"jsonrpc":"2.0","id":2,"method":"tools/call","params":{"name":"Bank.MakeDeposit","arguments":{"accountNumber":"ACC-1","amount":"lots"}}}""");

        var result = response.GetProperty("result");
        Assert.False(result.GetProperty("isError").GetBoolean());
        Assert.Equal(1025.50m, result.GetProperty("structuredContent").GetProperty("newBalance").GetDecimal());
        // The text content is expected to contain the balance written as 1025.50.
        Assert.Contains("1025.50", result.GetProperty("content")[0].GetProperty("text").GetString());
        var failedResult = failed.GetProperty("result");
        Assert.True(failedResult.GetProperty("isError").GetBoolean());
        Assert.Contains("amount", failedResult.GetProperty("content")[0].GetProperty("text").GetString());
    }

    /// <summary>
    /// An unregistered method gives -32601, version 1.0 gives -32600, and tools/call missing either
    /// arguments or name gives -32602.
    /// </summary>
    [Theory]
    [InlineData("/rpc", """{"jsonrpc":"2.0","id":1,"method":"Bank.Withdraw","params":{}}""", -32601)]
    [InlineData("/rpc", """{"jsonrpc":"1.0","id":1,"method":"Shipment.Search","params":{}}""", -32600)]
    [InlineData("/mcp", """{"jsonrpc":"2.0","id":1,"method":"tools/call","params":{"name":"Shipment.Search"}}""", -32602)]
    [InlineData("/mcp", """{"jsonrpc":"2.0","id":1,"method":"tools/call","params":{"arguments":{}}}""", -32602)]
    public async Task MistakesAnswerTheirErrorCodes(string path, string body, int code)
    {
        var response = await PostAsync(path, body);

        Assert.Equal(code, response.GetProperty("error").GetProperty("code").GetInt32());
    }

    private async Task<JsonElement> PostAsync(string path, string body)
    {
        var httpResponse = await _client.PostAsync(path, new StringContent(body, Encoding.UTF8, "application/json"));
        // Every outcome, errors included, must arrive with a success status; the error itself is
        // read from the JSON body.
        httpResponse.EnsureSuccessStatusCode();
        return await httpResponse.Content.ReadFromJsonAsync<JsonElement>();
    }

    /// <summary>
    /// Neither property is marked Required, so the schema's required list for this type is empty.
    /// </summary>
    private sealed class OptionalRequest
    {
        [RpcSchemaProperty(Description = "Optional count.")]
        public int? Count { get; set; }

        [RpcSchemaProperty(Description = "Optional flag.")]
        public bool? Urgent { get; set; }
    }
}
