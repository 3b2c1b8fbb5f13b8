using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Dtos;

/// <summary>
/// One account's statement in one currency, paged by Offset and Limit as GetAccountsQuery pages.
/// </summary>
public class GetAccountStatementsQuery
{
    public required AccountId AccountId { get; set; }
    public required Currency Currency { get; set; }
    public ProfitCenterId[]? ProfitCenterIds { get; set; }
    public DateTimeOffset? TimestampGte { get; set; }
    public DateTimeOffset? TimestampLte { get; set; }
    public DateTimeOffset? TimestampGt { get; set; }
    public DateTimeOffset? TimestampLt { get; set; }
    public int? Offset { get; set; }
    public int? Limit { get; set; }

    public virtual int Skip => Offset > 0 ? Offset.Value : 0;

    public virtual int Take => Limit > 0 && Limit <= 100 ? Limit.Value : 25;

    /// <summary>
    /// A later page than the first was asked for.
    /// </summary>
    public bool IsPaginated => Skip > 0;
}
