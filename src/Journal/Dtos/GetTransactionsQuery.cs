/*
 * Builds a transaction filter. GetFiltered adds one Where clause for each filter that is set, so
 * every set filter must hold at once. Paging is worked out separately in Skip and Take, and
 * GetFiltered does not apply it.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Dtos;

/// <summary>
/// A null or empty filter filters nothing. Offset and Limit page as GetAccountsQuery does.
/// </summary>
public class GetTransactionsQuery<TTransaction> : IGetTransactionsQuery<TTransaction>
    where TTransaction : Transaction
{
    public TransactionId[] Ids { get; set; } = [];
    public Guid? BusinessId { get; set; }
    public TransactionId? IdGt { get; set; }
    public TransactionId? IdLt { get; set; }
    public DateTimeOffset? TimestampGTE { get; set; }
    public DateTimeOffset? TimestampLTE { get; set; }
    public DateTimeOffset? CreatedAtGTE { get; set; }
    public DateTimeOffset? CreatedAtLTE { get; set; }
    public ProfitCenterId[] ProfitCenterIds { get; set; } = [];
    public string Query { get; set; } = string.Empty;
    public AccountId[] AccountIds { get; set; } = [];
    public int Offset { get; set; }
    /// <summary>
    /// Limit defaults to 0, which makes Take 25.
    /// </summary>
    public int Limit { get; set; }

    /// <summary>
    /// A zero or negative Offset skips nothing.
    /// </summary>
    public virtual int Skip => Offset > 0 ? Offset : 0;

    /// <summary>
    /// Only 1 to 100 is kept. For example, Limit 40 takes 40, while Limit 0 or 150 takes 25.
    /// </summary>
    public virtual int Take => Limit > 0 && Limit <= 100 ? Limit : 25;

    /// <summary>
    /// Returns the composed IQueryable. No query runs until the caller enumerates the result.
    /// </summary>
    public virtual IQueryable<TTransaction> GetFiltered(IQueryable<TTransaction> queryable)
    {
        if (Ids is { Length: > 0 })
            queryable = queryable.Where(x => Ids.Contains(x.Id));
        if (BusinessId.HasValue)
            queryable = queryable.Where(x => x.BusinessId == BusinessId.Value);
        // IdGt and IdLt are strict bounds, while the timestamp and CreatedAt bounds include their
        // endpoint.
        if (IdGt.HasValue)
            queryable = queryable.Where(x => x.Id > IdGt.Value);
        if (IdLt.HasValue)
            queryable = queryable.Where(x => x.Id < IdLt.Value);
        if (TimestampGTE.HasValue)
            queryable = queryable.Where(x => x.Timestamp >= TimestampGTE.Value);
        if (TimestampLTE.HasValue)
            queryable = queryable.Where(x => x.Timestamp <= TimestampLTE.Value);
        if (CreatedAtGTE.HasValue)
            queryable = queryable.Where(x => x.CreatedAt >= CreatedAtGTE.Value);
        if (CreatedAtLTE.HasValue)
            queryable = queryable.Where(x => x.CreatedAt <= CreatedAtLTE.Value);
        // Once any profit centre id is given, transactions with no profit centre are dropped.
        if (ProfitCenterIds is { Length: > 0 })
            queryable = queryable.Where(x => x.ProfitCenterId.HasValue && ProfitCenterIds.Contains(x.ProfitCenterId.Value));
        // Matches the text anywhere in Number or, when a note is present, in Note. Whitespace-only
        // text filters nothing.
        if (!string.IsNullOrWhiteSpace(Query))
            queryable = queryable.Where(x => x.Number.Contains(Query) || (x.Note != null && x.Note.Contains(Query)));
        // A transaction is kept when any one of its entries touches a listed account.
        if (AccountIds is { Length: > 0 })
            queryable = queryable.Where(x => x.JournalEntries.Any(e => AccountIds.Contains(e.AccountId)));
        return queryable;
    }
}
