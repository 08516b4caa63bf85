/*
 * Names a handler's RPC method: Program.cs uses Name as the service key, and the tool descriptor
 * copies Description and IsReadOnly.
 */
namespace JsonRpcEndpointSample.Rpc.Abstractions;

[AttributeUsage(AttributeTargets.Class)]
public sealed class RpcMethodAttribute : Attribute
{
    public RpcMethodAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public string? Description { get; set; }

    public bool IsReadOnly { get; set; }
}
