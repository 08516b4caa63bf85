/*
 * Marks request properties for the tool input schema; Minimum is written only when HasMinimum is
 * set, so its default of 0 is never taken as a limit.
 */
namespace JsonRpcEndpointSample.Rpc.Abstractions;

[AttributeUsage(AttributeTargets.Property)]
public sealed class RpcSchemaPropertyAttribute : Attribute
{
    public string? Description { get; set; }

    public bool Required { get; set; }

    public bool HasMinimum { get; set; }

    public double Minimum { get; set; }
}
