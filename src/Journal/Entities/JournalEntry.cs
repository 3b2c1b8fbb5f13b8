using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// One line of a transaction: an amount on the debit or the credit side of one account.
/// </summary>
public class JournalEntry
{
    public JournalEntryId Id { get; set; }
    public AccountId AccountId { get; set; }
    public TransactionId TransactionId { get; set; }
    public ProfitCenterId? ProfitCenterId { get; set; }
    public string TransactionType { get; set; } = string.Empty;
    public Money Money { get; set; } = null!;
    public JournalEntryType Type { get; set; }
    public string? Note { get; set; }
    public DateTimeOffset Timestamp { get; set; }
}
