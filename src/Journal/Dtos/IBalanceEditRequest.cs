/*
 * Describes a request for a BalanceEditTransaction: an account, a differences account, an amount
 * and the JournalEntryType side of the balance. Unlike the other requests, it carries Account
 * objects rather than ids.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IBalanceEditRequest : ITransactionRequest<BalanceEditTransaction>
{
    Account DifferencesAccount { get; set; }
    Account Account { get; set; }
    MoneyDto Money { get; set; }
    Journal.Entities.JournalEntryType BalanceState { get; set; }
}
