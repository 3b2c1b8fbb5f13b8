/*
 * Describes a cash transfer of one MoneyDto amount from one account to another, each named by
 * AccountId.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface ICashTransferRequest : ITransactionRequest<CashTransferTransaction>
{
    AccountId FromAccountId { get; set; }
    AccountId ToAccountId { get; set; }
    MoneyDto Money { get; set; }
}
