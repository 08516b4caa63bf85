/*
 * Input for Shipment.Search; the tracking number defaults to empty rather than null.
 */
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Shipment.Models;

public sealed class ShipmentSearchRequest {

    [RpcSchemaProperty(Description = "Shipment tracking number.", Required = true)]
    public string TrackingNumber { get; set; } = string.Empty;
}
