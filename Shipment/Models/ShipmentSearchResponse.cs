/*
 * Result of Shipment.Search, with three string properties, each marked required in the RPC schema.
 */
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Shipment.Models;

public sealed class ShipmentSearchResponse {

    [RpcSchemaProperty(Description = "Shipment tracking number.", Required = true)]
    public string TrackingNumber { get; set; } = string.Empty;

    /// <summary>
    /// Status and location default to "Unknown" if never set, while the tracking number defaults to
    /// empty.
    /// </summary>
    [RpcSchemaProperty(Description = "Current shipment status.", Required = true)]
    public string Status { get; set; } = "Unknown";

    [RpcSchemaProperty(Description = "Current shipment location.", Required = true)]
    public string CurrentLocation { get; set; } = "Unknown";
}
