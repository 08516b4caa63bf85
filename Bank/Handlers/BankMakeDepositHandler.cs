/*
 * Answers the Bank.MakeDeposit RPC call, which is marked as not read-only and exposed as an MCP
 * tool, by turning a typed deposit request into a deposit response.
 */
using System.Threading.Tasks;
using JsonRpcEndpointSample.Bank.Models;
using JsonRpcEndpointSample.Rpc.Abstractions;

namespace JsonRpcEndpointSample.Bank.Handlers;

/// <summary>
/// Deposits money into an existing bank account and returns the new balance.
/// </summary>
[RpcMethod(
    "Bank.MakeDeposit",
    Description = "Deposits money into an existing bank account and returns the new balance.",
    IsReadOnly = false
)]
[ExposeAsMcpTool]
public sealed class BankMakeDepositHandler : RpcRequestHandler<MakeDepositRequest, MakeDepositResponse>
{
    protected override Task<MakeDepositResponse> HandleRequestAsync(MakeDepositRequest request)
    {
        // The balance is a fixed 1000 plus the deposited amount, so depositing 250.50 returns
        // 1250.50.
        var response = new MakeDepositResponse
        {
            AccountNumber = request.AccountNumber,
            DepositedAmount = request.Amount,
            NewBalance = 1000m + request.Amount
        };

        return Task.FromResult(response);
    }
}
