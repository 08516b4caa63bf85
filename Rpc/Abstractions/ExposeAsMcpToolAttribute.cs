/*
 * Marker that Program.cs checks to also publish an RPC handler as an MCP tool.
 */
namespace JsonRpcEndpointSample.Rpc.Abstractions;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExposeAsMcpToolAttribute : Attribute
{
}
