/*
 * Copies one tool's name, description and read-only flag from its RPC method attribute and builds
 * a JSON Schema shaped dictionary for its request type. Only public properties carrying the schema
 * property attribute appear; each gets a JSON type, the attribute's description and an optional
 * minimum. Property names are camelCased to match the keys the web serializer options bind in
 * RpcRequestHandler, and required names are collected in the order reflection returns the
 * properties.
 */
using System.Reflection;
using System.Text.Json;
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Rpc;

public sealed class RpcToolDescriptor
{
    public RpcToolDescriptor(RpcMethodAttribute method, Type requestType)
    {
        Name = method.Name;
        Description = method.Description;
        IsReadOnly = method.IsReadOnly;
        InputSchema = CreateInputSchema(requestType);
    }

    public string Name { get; }

    public string? Description { get; }

    public Dictionary<string, object?> InputSchema { get; }

    public bool IsReadOnly { get; }

    private static Dictionary<string, object?> CreateInputSchema(Type requestType)
    {
        var properties = new Dictionary<string, object?>();
        var required = new List<string>();

        foreach (var property in requestType.GetProperties())
        {
            var schemaProperty = property.GetCustomAttribute<RpcSchemaPropertyAttribute>();
            if (schemaProperty is null)
            {
                continue;
            }

            // AccountNumber becomes accountNumber, the same key a client sends in its arguments.
            var name = JsonNamingPolicy.CamelCase.ConvertName(property.Name);
            // The description key is always present, holding null when the attribute gives none.
            var propertySchema = new Dictionary<string, object?>
            {
                ["type"] = GetJsonType(property.PropertyType),
                ["description"] = schemaProperty.Description
            };

            // For example Minimum 0.01 is written only because HasMinimum is true; with it false
            // no minimum key appears at all.
            if (schemaProperty.HasMinimum)
            {
                propertySchema["minimum"] = schemaProperty.Minimum;
            }

            properties[name] = propertySchema;

            if (schemaProperty.Required)
            {
                required.Add(name);
            }
        }

        // required is an empty list rather than absent when no property is required.
        return new Dictionary<string, object?>
        {
            ["type"] = "object",
            ["properties"] = properties,
            ["required"] = required
        };
    }

    private static string GetJsonType(Type type)
    {
        // Unwraps Nullable<T>, so an int? property maps to integer instead of falling through to
        // object; reference types pass through unchanged.
        type = Nullable.GetUnderlyingType(type) ?? type;

        if (type == typeof(string))
        {
            return "string";
        }

        if (type == typeof(bool))
        {
            return "boolean";
        }

        if (type == typeof(int) || type == typeof(long))
        {
            return "integer";
        }

        if (type == typeof(decimal) || type == typeof(double) || type == typeof(float))
        {
            return "number";
        }

        // Every other type, such as enums, collections, short or DateTime, is described as object.
        return "object";
    }
}
