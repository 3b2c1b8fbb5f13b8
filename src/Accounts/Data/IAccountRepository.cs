/*
 * Generic persistence contract for accounts, covering create, find, query, update and delete, plus
 * SaveChangesAsync as a separate call. It also exposes a lookup of an account's journal entries
 * and balance-summary calculations that group results by root account numbers. Query-based members
 * take a GetAccountsQuery subtype, so callers can filter the same way across count, any, get and
 * queryable calls.
 */
using System.Linq.Expressions;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;

namespace ProjectLegolas.Accounts.Data;

public interface IAccountRepository<TAccount> where TAccount : Account
{
    Task AddAsync(TAccount account, CancellationToken ct = default);
    Task<TAccount> FindAsync(AccountId id, CancellationToken ct = default);
    Task<TAccount> FindAsync(Expression<Func<TAccount, bool>> predicate, CancellationToken ct = default);
    Task<TAccount[]> FindAsync(IEnumerable<AccountId> ids, CancellationToken ct = default);
    Task<TAccount[]> GetAsync(IEnumerable<AccountId> ids, CancellationToken ct = default);
    Task<TAccount[]> GetAsync<TQuery>(TQuery query, CancellationToken ct = default) where TQuery : GetAccountsQuery<TAccount>;
    Task<TAccount[]> GetAsync<TQuery>(TQuery query,
        Expression<Func<TAccount, bool>> additionalFilter, CancellationToken ct = default)
        where TQuery : GetAccountsQuery<TAccount>;
    Task<TAccount[]> GetAsync(IQueryable<TAccount> queryable, CancellationToken ct = default);
    /// <summary>
    /// Returns an IQueryable built from the query that callers can refine further and then
    /// materialize through GetAsync(IQueryable).
    /// </summary>
    IQueryable<TAccount> GetQueryable<TQuery>(TQuery query) where TQuery : GetAccountsQuery<TAccount>;
    IQueryable<TAccount> GetQueryable();
    Task<bool> AnyAsync<TQuery>(TQuery query, CancellationToken ct = default) where TQuery : GetAccountsQuery<TAccount>;
    Task<bool> AnyAsync(Expression<Func<TAccount, bool>> predicate, CancellationToken ct = default);
    Task UpdateAsync(TAccount account, CancellationToken ct = default);
    Task UpdateRangeAsync(IEnumerable<TAccount> accounts, CancellationToken ct = default);
    Task DeleteAsync(TAccount account, CancellationToken ct = default);
    Task DeleteRangeAsync(IEnumerable<TAccount> accounts, CancellationToken ct = default);
    Task DeleteAsync(AccountId accountId, CancellationToken ct = default);
    Task<int> CountAsync<TQuery>(TQuery query, CancellationToken ct = default) where TQuery : GetAccountsQuery<TAccount>;
    Task<int> SaveChangesAsync(CancellationToken ct = default);
    /// <summary>
    /// Returns at most limit entries, 25 by default; idGt is optional and left null when not
    /// needed.
    /// </summary>
    Task<JournalEntry[]> GetEntriesAsync(AccountId accountId, JournalEntryId? idGt = null, int limit = 25, CancellationToken ct = default);
    /// <param name="rootAccountNumbers">[optional] accepts 2 digit account number to sum by and return grouped results</param>
    Task<BalanceSummaryResponse[]> CalculateBalanceSummaryAsync(Guid businessId, GetBalanceSummaryQuery query,
        string[]? rootAccountNumbers = default, CancellationToken ct = default);
    /// <param name="rootAccountNumbers">[optional] accepts 2 digit account number to sum by and return grouped results</param>
    Task<BalanceSummaryResponse[]> CalculateBalanceSummaryAsync(Guid businessId, GetBalanceSummaryQuery query,
        string[]? rootAccountNumbers = default, string[]? excludedAccountNumbers = default, CancellationToken ct = default);
    
}
