// Stand-in for the account storage that a caller of the library supplies, kept in memory.
using System.Linq.Expressions;
using ProjectLegolas.Accounts.Data;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;

namespace ProjectLegolas.Stubs;

public class InMemoryAccountRepository<TAccount>(InMemoryStore store) : IAccountRepository<TAccount>
    where TAccount : Account
{
    private IQueryable<TAccount> Accounts => store.Accounts.OfType<TAccount>().AsQueryable();

    public Task AddAsync(TAccount account, CancellationToken ct = default)
    {
        store.Accounts.Add(account);
        store.Changed();
        return Task.CompletedTask;
    }

    public Task<TAccount> FindAsync(AccountId id, CancellationToken ct = default) =>
        Task.FromResult(Accounts.FirstOrDefault(x => x.Id == id)!);

    public Task<TAccount> FindAsync(Expression<Func<TAccount, bool>> predicate, CancellationToken ct = default) =>
        Task.FromResult(Accounts.FirstOrDefault(predicate)!);

    public Task<TAccount[]> FindAsync(IEnumerable<AccountId> ids, CancellationToken ct = default) => GetAsync(ids, ct);

    public Task<TAccount[]> GetAsync(IEnumerable<AccountId> ids, CancellationToken ct = default)
    {
        var idSet = ids.ToHashSet();
        return Task.FromResult(Accounts.Where(x => idSet.Contains(x.Id)).ToArray());
    }

    public Task<TAccount[]> GetAsync<TQuery>(TQuery query, CancellationToken ct = default)
        where TQuery : GetAccountsQuery<TAccount> =>
        GetAsync(query.GetSkipped(query.GetSorted(GetQueryable(query))), ct);

    public Task<TAccount[]> GetAsync<TQuery>(TQuery query, Expression<Func<TAccount, bool>> additionalFilter,
        CancellationToken ct = default) where TQuery : GetAccountsQuery<TAccount> =>
        throw new NotSupportedException();

    public Task<TAccount[]> GetAsync(IQueryable<TAccount> queryable, CancellationToken ct = default) =>
        Task.FromResult(queryable.ToArray());

    /// <summary>
    /// The query's own filters; soft-deleted accounts are left out.
    /// </summary>
    public IQueryable<TAccount> GetQueryable<TQuery>(TQuery query) where TQuery : GetAccountsQuery<TAccount>
    {
        var accounts = Accounts.Where(x => x.DeletedAt == null);
        if (query.Ids is not null)
            accounts = accounts.Where(x => query.Ids.Contains(x.Id));
        if (query.BusinessId.HasValue)
            accounts = accounts.Where(x => x.BusinessId == query.BusinessId.Value);
        if (query.ParentId.HasValue)
            accounts = accounts.Where(x => x.ParentId == query.ParentId.Value);
        if (query.IdGt.HasValue)
            accounts = accounts.Where(x => x.Id > query.IdGt.Value);
        if (query.IdLt.HasValue)
            accounts = accounts.Where(x => x.Id < query.IdLt.Value);
        if (query.IsTransactional.HasValue)
            accounts = accounts.Where(x => x.IsTransactional == query.IsTransactional.Value);
        if (!string.IsNullOrEmpty(query.NumberPrefix))
            accounts = accounts.Where(x => x.Number.StartsWith(query.NumberPrefix));
        if (query.Numbers is { Length: > 0 })
            accounts = accounts.Where(x => query.Numbers.Contains(x.Number));
        if (!string.IsNullOrWhiteSpace(query.Query))
            accounts = accounts.Where(x => x.Name.Contains(query.Query) || x.Number.Contains(query.Query));
        if (query.IsProfitCenterEligible.HasValue)
            accounts = accounts.Where(x => x.IsProfitCenterEligible == query.IsProfitCenterEligible.Value);
        // HasBalance asks for a non-zero balance, in Currency when one is given.
        if (query.HasBalance.HasValue)
            accounts = accounts.Where(x => x.Balances.Any(b =>
                (query.Currency == null || b.Currency == query.Currency.Value) && b.Net != 0m) == query.HasBalance.Value);
        return accounts;
    }

    public IQueryable<TAccount> GetQueryable() => Accounts;

    public Task<bool> AnyAsync<TQuery>(TQuery query, CancellationToken ct = default)
        where TQuery : GetAccountsQuery<TAccount> =>
        Task.FromResult(GetQueryable(query).Any());

    public Task<bool> AnyAsync(Expression<Func<TAccount, bool>> predicate, CancellationToken ct = default) =>
        Task.FromResult(Accounts.Any(predicate));

    public Task UpdateAsync(TAccount account, CancellationToken ct = default) => UpdateRangeAsync([account], ct);

    public Task UpdateRangeAsync(IEnumerable<TAccount> accounts, CancellationToken ct = default)
    {
        foreach (var item in accounts)
            store.Replace(store.Accounts, x => x.Id == item.Id, item, $"Account {item.Id}");
        return Task.CompletedTask;
    }

    public Task DeleteAsync(TAccount account, CancellationToken ct = default) => DeleteRangeAsync([account], ct);

    /// <summary>
    /// Accounts are soft-deleted: DeletedAt is set and the row stays.
    /// </summary>
    public Task DeleteRangeAsync(IEnumerable<TAccount> accounts, CancellationToken ct = default)
    {
        foreach (var item in accounts)
        {
            item.DeletedAt = DateTimeOffset.UtcNow;
            store.Changed();
        }
        return Task.CompletedTask;
    }

    public async Task DeleteAsync(AccountId accountId, CancellationToken ct = default)
    {
        var account = await FindAsync(accountId, ct)
                      ?? throw new InvalidOperationException($"Account {accountId} is not stored");
        await DeleteAsync(account, ct);
    }

    public Task<int> CountAsync<TQuery>(TQuery query, CancellationToken ct = default)
        where TQuery : GetAccountsQuery<TAccount> =>
        throw new NotSupportedException();

    public Task<int> SaveChangesAsync(CancellationToken ct = default) => Task.FromResult(store.TakeChanges());

    public Task<JournalEntry[]> GetEntriesAsync(AccountId accountId, JournalEntryId? idGt = null, int limit = 25,
        CancellationToken ct = default) =>
        Task.FromResult(store.JournalEntries
            .Where(x => x.AccountId == accountId && (idGt == null || x.Id > idGt.Value))
            .OrderBy(x => x.Id.Value)
            .Take(limit)
            .ToArray());

    /// <summary>
    /// One row per account and currency, with the debit and credit totals of the entries that fall
    /// inside the query, for the accounts under the root numbers (and under ParentAccountId).
    /// </summary>
    public Task<BalanceSummaryResponse[]> CalculateBalanceSummaryAsync(Guid businessId, GetBalanceSummaryQuery query,
        string[]? rootAccountNumbers = default, CancellationToken ct = default)
    {
        var accounts = Accounts
            .Where(x => x.BusinessId == businessId && x.DeletedAt == null)
            .Where(x => rootAccountNumbers == null || rootAccountNumbers.Any(n => x.Number.StartsWith(n)))
            .ToDictionary(x => x.Id);
        if (query.ParentAccountId.HasValue)
        {
            var under = DescendantsOf(query.ParentAccountId.Value);
            accounts = accounts.Values.Where(x => under.Contains(x.Id)).ToDictionary(x => x.Id);
        }

        var rows = store.JournalEntries
            .Where(x => accounts.ContainsKey(x.AccountId))
            .Where(x => query.TimestampGte == null || x.Timestamp >= query.TimestampGte)
            .Where(x => query.TimestampLte == null || x.Timestamp <= query.TimestampLte)
            .Where(x => query.Currency == null || x.Money.Currency.Value == query.Currency)
            .Where(x => query.ProfitCenterIds is not { Length: > 0 } ||
                        (x.ProfitCenterId.HasValue && query.ProfitCenterIds.Contains(x.ProfitCenterId.Value)))
            .GroupBy(x => (x.AccountId, Currency: x.Money.Currency.Value))
            .Select(g =>
            {
                var account = accounts[g.Key.AccountId];
                return new BalanceSummaryResponse
                {
                    Debit = g.Where(x => x.Type == JournalEntryType.Debit).Sum(x => x.Money.Amount.Value),
                    Credit = g.Where(x => x.Type == JournalEntryType.Credit).Sum(x => x.Money.Amount.Value),
                    Currency = g.Key.Currency,
                    AccountId = account.Id.ToString(),
                    ParentId = account.ParentId?.ToString() ?? string.Empty,
                    Name = account.Name,
                    Number = account.Number,
                    Nature = account.Nature.ToString(),
                    IsTransactional = account.IsTransactional
                };
            })
            .OrderBy(x => x.Number)
            .ToArray();
        return Task.FromResult(rows);
    }

    public Task<BalanceSummaryResponse[]> CalculateBalanceSummaryAsync(Guid businessId, GetBalanceSummaryQuery query,
        string[]? rootAccountNumbers = default, string[]? excludedAccountNumbers = default,
        CancellationToken ct = default) =>
        throw new NotSupportedException();

    private HashSet<AccountId> DescendantsOf(AccountId parentId)
    {
        var found = new List<AccountId> { parentId };
        for (var i = 0; i < found.Count; i++)
            found.AddRange(store.Accounts.Where(x => x.ParentId == found[i]).Select(x => x.Id));
        return found.Skip(1).ToHashSet();
    }
}
