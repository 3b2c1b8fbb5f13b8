// Stand-in for the journal entry storage that a caller of the library supplies, kept in memory.
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Stubs;

public class InMemoryJournalEntryRepository(InMemoryStore store) : IJournalEntryRepository<JournalEntry>
{
    public IQueryable<JournalEntry> GetQueryable() => throw new NotSupportedException();

    /// <summary>
    /// Each entry gets the next id, as a database would give it.
    /// </summary>
    public Task AddAsync(IEnumerable<JournalEntry> entries, CancellationToken cancellationToken = default)
    {
        foreach (var entry in entries)
        {
            entry.Id = JournalEntryId.From(++store.LastJournalEntryId);
            store.JournalEntries.Add(entry);
            store.Changed();
        }
        return Task.CompletedTask;
    }

    public Task<JournalEntry[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : GetEntriesQuery<JournalEntry>
    {
        var entries = store.JournalEntries.AsEnumerable();
        if (query.AccountIds is { Length: > 0 })
            entries = entries.Where(x => query.AccountIds.Contains(x.AccountId));
        if (query.Currency.HasValue)
            entries = entries.Where(x => x.Money.Currency == query.Currency.Value);
        if (query.ProfitCenterIds is { Length: > 0 })
            entries = entries.Where(x => x.ProfitCenterId.HasValue && query.ProfitCenterIds.Contains(x.ProfitCenterId.Value));
        if (query.TimestampGte.HasValue)
            entries = entries.Where(x => x.Timestamp >= query.TimestampGte.Value);
        if (query.TimestampLte.HasValue)
            entries = entries.Where(x => x.Timestamp <= query.TimestampLte.Value);
        if (query.TimestampGt.HasValue)
            entries = entries.Where(x => x.Timestamp > query.TimestampGt.Value);
        if (query.TimestampLt.HasValue)
            entries = entries.Where(x => x.Timestamp < query.TimestampLt.Value);
        var sorted = query.Sort?.Trim().ToLowerInvariant() switch
        {
            "timestamp" => entries.OrderBy(x => x.Timestamp).ThenBy(x => x.Id.Value),
            "-timestamp" => entries.OrderByDescending(x => x.Timestamp).ThenByDescending(x => x.Id.Value),
            _ => entries.OrderBy(x => x.Id.Value)
        };
        return Task.FromResult(sorted.Skip(query.Skip).Take(query.Take).ToArray());
    }

    public Task<JournalEntry[]> GetAsync(TransactionId transactionId, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.JournalEntries.Where(x => x.TransactionId == transactionId).ToArray());

    public Task<Dictionary<TransactionId, JournalEntry[]>> GetAsync(IEnumerable<TransactionId> transactionIds,
        CancellationToken cancellationToken = default) =>
        throw new NotSupportedException();

    public Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeBeforeAsync(AccountId accountId, Currency currency,
        JournalEntryId idLt, CancellationToken ct = default) =>
        throw new NotSupportedException();

    public Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeAfterAsync(AccountId accountId, Currency currency,
        JournalEntryId idGt, CancellationToken ct = default) =>
        throw new NotSupportedException();

    /// <summary>
    /// The totals per entry type of the account's entries in the currency before the time.
    /// </summary>
    public Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeBeforeAsync(AccountId accountId, Currency currency,
        DateTimeOffset timestamp, CancellationToken ct = default) =>
        Task.FromResult(store.JournalEntries
            .Where(x => x.AccountId == accountId && x.Money.Currency == currency && x.Timestamp < timestamp)
            .GroupBy(x => x.Type)
            .ToDictionary(g => g.Key, g => Amount.From(g.Sum(x => x.Money.Amount.Value))));

    public Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeAfterAsync(AccountId accountId, Currency currency,
        DateTimeOffset timestamp, CancellationToken ct = default) =>
        throw new NotSupportedException();

    public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(store.TakeChanges());
}
