/*
 * Describes one account line of a manual transaction: the account, an amount with its currency,
 * the debit or credit side, and an optional note and profit centre. If Money is not set, it
 * defaults to zero USD.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Data;

/// <summary>
/// One line of a manual transaction request.
/// </summary>
public class JournalEntryRequest
{
    public AccountId AccountId { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0);
    public JournalEntryType Type { get; set; }
    public string? Note { get; set; }
    public ProfitCenterId? ProfitCenterId { get; set; }
}
