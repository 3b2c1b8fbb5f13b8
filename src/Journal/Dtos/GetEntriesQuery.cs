using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Dtos;

/// <summary>
/// Journal entry filter. The Gte and Lte bounds are inclusive, Gt and Lt exclusive. Sort names the
/// column to order by ("timestamp", or "-timestamp" for descending).
/// </summary>
public class GetEntriesQuery<TJournalEntry> where TJournalEntry : JournalEntry
{
    public AccountId[]? AccountIds { get; set; }
    public Currency? Currency { get; set; }
    public ProfitCenterId[]? ProfitCenterIds { get; set; }
    public DateTimeOffset? TimestampGte { get; set; }
    public DateTimeOffset? TimestampLte { get; set; }
    public DateTimeOffset? TimestampGt { get; set; }
    public DateTimeOffset? TimestampLt { get; set; }
    public string? Sort { get; set; }
    public int? Offset { get; set; }
    public int? Limit { get; set; }

    public virtual int Skip => Offset > 0 ? Offset.Value : 0;

    public virtual int Take => Limit > 0 && Limit <= 100 ? Limit.Value : 25;
}
