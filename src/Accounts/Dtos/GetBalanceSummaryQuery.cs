/*
 * Optional filters for a balance summary: a timestamp window, a parent account, a currency code
 * and a set of profit centers.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Accounts.Dtos;

public sealed class GetBalanceSummaryQuery
{
    public DateTimeOffset? TimestampGte { get; set; }
    
    public DateTimeOffset? TimestampLte { get; set; }

    public AccountId? ParentAccountId { get; set; }

    public string? Currency { get; set; }

    public ProfitCenterId[]? ProfitCenterIds { get; set; }
}
