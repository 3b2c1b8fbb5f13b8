/*
 * Describes an opening balance that pairs CaptialAccountId with NewAccountId, an amount, and a
 * JournalEntryType giving the balance's side.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IOpeningBalanceRequest : ITransactionRequest<OpeningBalanceTransaction>
{
    AccountId CaptialAccountId { get; set; }
    AccountId NewAccountId { get; set; }
    MoneyDto Money { get; set; }
    Journal.Entities.JournalEntryType BalanceState { get; set; }
}
