using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Dtos;

namespace ProjectLegolas.Journal.Dtos;

/// <summary>
/// One row of an account statement, with the running balance after it.
/// </summary>
public class AccountStatement
{
    public JournalEntryId Id { get; set; }
    public Amount Amount { get; set; }
    public string? Note { get; set; }
    public string TransactionType { get; set; } = string.Empty;
    public DateTimeOffset Timestamp { get; set; }
    public TransactionId? TransactionId { get; set; }
    public JournalEntryType Type { get; set; }
    public ProfitCenterResponse? ProfitCenter { get; set; }
    public decimal Balance { get; set; }
}
