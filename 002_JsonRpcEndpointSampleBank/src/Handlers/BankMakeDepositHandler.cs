using JsonRpcEndpointSample.Bank.Models;
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Bank.Handlers;

/// <summary>
/// Deposits money into an existing bank account and returns the new balance.
/// </summary>
[RpcMethod("Bank.MakeDeposit", Description = "Deposits money into an existing bank account and returns the new balance.", IsReadOnly = false)]
[ExposeAsMcpTool]
public sealed class BankMakeDepositHandler : RpcRequestHandler<MakeDepositRequest, MakeDepositResponse>
{
    protected override System.Threading.Tasks.Task<MakeDepositResponse> HandleRequestAsync(MakeDepositRequest request)
    {
        throw new RpcHandlerException("Bank.MakeDeposit is intentionally not implemented.");
    }
}
