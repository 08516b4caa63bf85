/*
 * Handles the read-only RPC method "Shipment.Search": the override takes a ShipmentSearchRequest
 * and returns a ShipmentSearchResponse as an already completed task.
 */
using System.Threading.Tasks;
using JsonRpcEndpointSample.Rpc.Abstractions;
using JsonRpcEndpointSample.Shipment.Models;

namespace JsonRpcEndpointSample.Shipment.Handlers;

[RpcMethod(
    "Shipment.Search",
    Description = "Searches shipment status by tracking number.",
    IsReadOnly = true
)]
public sealed class ShipmentSearchHandler : RpcRequestHandler<ShipmentSearchRequest, ShipmentSearchResponse> {

    protected override Task<ShipmentSearchResponse> HandleRequestAsync(ShipmentSearchRequest request) {
        // The tracking number is echoed back unchanged, while status and location are the same
        // fixed strings for every request.
        var response = new ShipmentSearchResponse {
            TrackingNumber = request.TrackingNumber,
            Status = "In Transit",
            CurrentLocation = "Phoenix, AZ"
        };

        return Task.FromResult(response);
    }
}
