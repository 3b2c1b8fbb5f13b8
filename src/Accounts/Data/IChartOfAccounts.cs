/*
 * Declares the chart-of-accounts contract, generic over any Account subtype so one set of members
 * serves derived account classes, with a non-generic form below fixed to Account. Its members
 * cover seeding a business's accounts, adding single accounts or whole trees, lookup by id or by
 * query, updating and deleting, applying and reading journal entries, and building balance-sheet
 * and trial-balance summaries. Query reads come either as materialized arrays or as an IQueryable
 * the caller can compose further before it runs. Writes are declared beside a separate
 * SaveChangesAsync.
 */
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ProjectLegolas.Accounts.Data;

public interface IChartOfAccounts<TAccount> where TAccount : Account
{
    /// <summary>
    /// Generic over the transaction type, so the same account can be checked against any
    /// Transaction subclass.
    /// </summary>
    Task<bool> IsValidAccountForTransactionAsync<TTransaction>(TAccount account, CancellationToken cancellationToken = default) where TTransaction : Transaction;
    Task<TAccount[]> SeedAsync(Guid businessId, CancellationToken cancellationToken = default);
    Task AddAsync(TAccount account, CancellationToken cancellationToken = default);
    Task<TAccount> AddAsync(AddAccountRequest addAccountRequest, CancellationToken cancellationToken = default);
    Task<TAccount[]> AddAsync(AccountTreeRequest accountTreeRequest, CancellationToken cancellationToken = default);
    Task<TAccount> FindAsync(AccountId id, CancellationToken cancellationToken = default);
    /// <summary>
    /// TQuery, constrained to GetAccountsQuery of TAccount, lets derived query types be passed
    /// without casting; the overload below also takes a TransactionAccountOption, one role such as
    /// SaleCash or BuyVendor.
    /// </summary>
    Task<TAccount[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default) where TQuery : GetAccountsQuery<TAccount>;
    Task<TAccount[]> GetAsync<TQuery>(TransactionAccountOption option, TQuery query, CancellationToken cancellationToken = default) where TQuery : GetAccountsQuery<TAccount>;
    /// <summary>
    /// Materializes an IQueryable, such as one from GetQueryable that the caller has composed
    /// further, into an array.
    /// </summary>
    Task<TAccount[]> GetAsync(IQueryable<TAccount> queryable, CancellationToken cancellationToken = default);
    IQueryable<TAccount> GetQueryable<TQuery>(TQuery query) where TQuery : GetAccountsQuery<TAccount>;
    IQueryable<TAccount> GetQueryable();
    /// <summary>
    /// This and the FindAsync overload below take a batch of ids and return a dictionary keyed by
    /// AccountId, so callers look results up by id rather than by position.
    /// </summary>
    Task<Dictionary<AccountId, TAccount>> GetAsync(IEnumerable<AccountId> ids, CancellationToken cancellationToken = default);
    Task<Dictionary<AccountId, TAccount>> FindAsync(IEnumerable<AccountId> ids, CancellationToken cancellationToken = default);
    Task UpdateAsync(TAccount account, CancellationToken cancellationToken = default);
    Task UpdateRangeAsync(IEnumerable<TAccount> accounts, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes journal entries rather than a transaction; GetEntriesAsync reads entries back for one
    /// account with an optional idGt id and a limit that defaults to 25.
    /// </summary>
    Task ApplyEntriesAsync(IEnumerable<JournalEntry> entries, CancellationToken cancellationToken = default);
    Task<JournalEntry[]> GetEntriesAsync(AccountId accountId, JournalEntryId? idGt = default, int limit = 25, CancellationToken cancellationToken = default);
    Task DeleteAsync(TAccount account, CancellationToken cancellationToken = default);
    Task DeleteRangeAsync(IEnumerable<TAccount> accounts, CancellationToken cancellationToken = default);
    Task DeleteAsync(AccountId accountId, CancellationToken cancellationToken = default);
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// These three lookups share the business id and CommonAccountOption key, differing in whether
    /// the parent account or the account itself is sought and in the Try prefix.
    /// </summary>
    Task<TAccount> TryFindFrequentlyUsedParentAccountAsync(Guid businessId, CommonAccountOption option, CancellationToken cancellationToken = default);
    Task<TAccount> TryFindFrequentlyUsedAccountAsync(Guid businessId, CommonAccountOption option, CancellationToken cancellationToken = default);
    Task<TAccount> FindFrequentlyUsedAccountAsync(Guid businessId, CommonAccountOption option, CancellationToken cancellationToken = default);
    Task<BalanceSummaryResponse[]> GetBalanceSheetAsync(Guid businessId, GetBalanceSummaryQuery query, CancellationToken cancellationToken = default);
    Task<BalanceSummaryResponse[]> GetTrialBalanceAsync(Guid businessId, GetBalanceSummaryQuery query, CancellationToken cancellationToken = default);
}

/// <summary>
/// The chart of accounts over the base Account type.
/// </summary>
public interface IChartOfAccounts : IChartOfAccounts<Account>;
