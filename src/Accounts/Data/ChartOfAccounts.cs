/*
 * Provides account-management operations over an account repository: creating single accounts or
 * whole account trees, applying journal entries to accounts, and reading, updating, deleting and
 * summarising accounts. Most members pass straight through to the repository. AddAsync and
 * ApplyEntriesAsync add their own validation and ordering first. Account numbers come from the
 * injected generator when none is supplied. SeedAsync, the frequently-used-account lookups and
 * IsValidAccountForTransactionAsync return fixed defaults here, and all members are virtual so a
 * derived chart can replace them.
 */
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using System.Linq.Expressions;

namespace ProjectLegolas.Accounts.Data;

/// <summary>
/// Fixes TAccount to the base Account entity and exposes both the generic and the non-generic chart
/// interface over one implementation.
/// </summary>
public class ChartOfAccounts(IAccountRepository<Account> repository, IAccountNumberGenerator<Account> accountNumberGenerator)
    : ChartOfAccounts<Account>(repository, accountNumberGenerator), IChartOfAccounts<Account>, IChartOfAccounts
{
}

/// <summary>
/// TAccount needs a public parameterless constructor because accounts are created here with new
/// TAccount().
/// </summary>
public class ChartOfAccounts<TAccount>(IAccountRepository<TAccount> repository, IAccountNumberGenerator<TAccount> accountNumberGenerator)
    : IChartOfAccounts<TAccount> where TAccount : Account, new()
{
    /// <summary>
    /// Protected so derived charts can reach the same repository and generator that the base
    /// methods use.
    /// </summary>
    protected readonly IAccountRepository<TAccount> Repository = repository;
    protected readonly IAccountNumberGenerator<TAccount> AccountNumberGenerator = accountNumberGenerator;

    public virtual Task<bool> IsValidAccountForTransactionAsync<TTransaction>(TAccount account, CancellationToken cancellationToken = default) where TTransaction : Transaction
    {
        // The TTransaction type argument is not used here, so every transaction type gets the same
        // answer from the account's IsTransactional flag.
        return Task.FromResult(account.IsTransactional);
    }

    public virtual Task<TAccount[]> SeedAsync(Guid businessId, CancellationToken cancellationToken = default)
    {
        // An empty result, so seeding a business creates nothing unless a derived chart overrides
        // this.
        return Task.FromResult(Array.Empty<TAccount>());
    }

    public virtual async Task<TAccount> AddAsync(AddAccountRequest addAccountRequest, CancellationToken cancellationToken = default)
    {
        var hasParent = addAccountRequest.ParentId.HasValue;
        var hasNature = addAccountRequest.Nature.HasValue;
        // Exactly one of ParentId and Nature must be supplied. When both or neither are set the
        // two flags are equal and the request is rejected.
        if (hasParent == hasNature)
        {
            throw new InvalidDataException("Account must have either a parent or a nature");
        }

        if (addAccountRequest.ParentId.HasValue)
        {
            var parent = await Repository.FindAsync(addAccountRequest.ParentId!.Value, cancellationToken);
            if (parent is null)
            {
                throw new InvalidOperationException("Parent account " + addAccountRequest.ParentId + " not found");
            }

            // A child account takes its parent's nature, which overwrites the request's empty
            // Nature so the check below passes.
            addAccountRequest.Nature = parent.Nature;
        }

        // Keeps the Nature.Value read further down from running on an empty value.
        if (!addAccountRequest.Nature.HasValue)
        {
            throw new InvalidDataException("Account must have a nature");
        }

        addAccountRequest.Name = addAccountRequest.Name.Trim();
        // Compares trimmed, upper-cased names within the business, so " Cash " and "CASH" count as
        // the same name.
        var existing = await Repository.FindAsync(x => x.BusinessId == addAccountRequest.BusinessId && x.Name.ToUpper() == addAccountRequest.Name.ToUpper(), cancellationToken);
        if (existing is not null)
        {
            // A match may be a soft-deleted account, and it still blocks the name but gets its own
            // message.
            if (existing.DeletedAt.HasValue)
            {
                throw new InvalidOperationException("DELETED Account with name " + addAccountRequest.Name + " already exists");
            }
            throw new InvalidOperationException("Account with name " + addAccountRequest.Name + " already exists");
        }

        var account = new TAccount()
        {
            Name = addAccountRequest.Name,
            Note = addAccountRequest.Note,
            Id = AccountId.New(),
            BusinessId = addAccountRequest.BusinessId,
            Nature = addAccountRequest.Nature.Value,
            Number = addAccountRequest.Number ?? "",
            IsTransactional = addAccountRequest.IsTransactional,
            IsProfitCenterEligible = addAccountRequest.IsProfitCenterEligible,
            ParentId = addAccountRequest.ParentId
        };

        // add additional properties
        addAccountRequest.MapAdditionalProps(account);

        // generate account number if not provided
        if (string.IsNullOrWhiteSpace(account.Number))
        {
            // Runs after the entity is fully built and MapAdditionalProps has run, so the
            // generator sees the parent, nature and any extra properties. A blank or
            // whitespace-only Number counts as not provided.
            account.Number = await AccountNumberGenerator.GenerateAsync(account, cancellationToken);
        }

        await Repository.AddAsync(account, cancellationToken);
        // The returned instance is the same object passed to the repository, so it carries the
        // generated Id and Number.
        return account;
    }

    /// <summary>
    /// Overload for a caller-built entity. The account is mutated in place: its name is trimmed and
    /// a number may be assigned.
    /// </summary>
    public virtual async Task AddAsync(TAccount account, CancellationToken cancellationToken = default)
    {
        // validate parent account
        if (account.ParentId is not null)
        {
            // Unlike the request overload, the parent must exist and also not be soft-deleted. The
            // parent's nature is not copied here.
            var parentExists = await Repository.AnyAsync(x => x.Id == account.ParentId!.Value && x.DeletedAt == null, cancellationToken);
            if (!parentExists)
            {
                throw new InvalidOperationException("Parent account " + account.ParentId + " not found");
            }
        }

        account.Name = account.Name.Trim();
        // Only non-deleted accounts block the name here, so reusing a deleted account's name is
        // allowed in this overload.
        var existing = await Repository.AnyAsync(x => x.BusinessId == account.BusinessId && x.Name.ToUpper() == account.Name.ToUpper() && x.DeletedAt == null, cancellationToken);
        if (existing)
        {
            throw new InvalidOperationException("Account with name " + account.Name + " already exists");
        }

        // generate account number if not provided
        if (string.IsNullOrWhiteSpace(account.Number))
        {
            account.Number = await AccountNumberGenerator.GenerateAsync(account, cancellationToken);
        }
        // Throws if the generator also returned a blank number, so no account is stored without a
        // number.
        if (string.IsNullOrWhiteSpace(account.Number))
        {
            throw new InvalidOperationException("Account number is required");
        }

        await Repository.AddAsync(account, cancellationToken);
    }

    public virtual async Task<TAccount[]> AddAsync(AccountTreeRequest accountTreeRequest, CancellationToken cancellationToken = default)
    {
        // An empty tree returns at once, before the existing-chart check.
        if (accountTreeRequest.Accounts.Length < 1)
        {
            return Array.Empty<TAccount>();
        }

        // A tree can only be added when the business has no accounts at all.
        if (await Repository.AnyAsync(new GetAccountsQuery<TAccount>() { BusinessId = accountTreeRequest.BusinessId }, cancellationToken))
        {
            throw new InvalidOperationException("Chart of accounts already exists");
        }

        var accounts = new List<TAccount>();
        foreach (var item in accountTreeRequest.Accounts)
        {
            // Top-level accounts get no ParentId and take Nature directly from the request item.
            // Numbers are copied as given and no generator runs for tree accounts.
            var account = new TAccount()
            {
                Name = item.Name,
                Note = item.Note,
                Id = AccountId.New(),
                BusinessId = accountTreeRequest.BusinessId,
                Nature = item.Nature,
                Number = item.Number,
                IsTransactional = item.IsTransactional,
                IsProfitCenterEligible = item.IsProfitCenterEligible
            };
            accounts.Add(account);

            if (item.Accounts?.Length > 0)
            {
                // Descendants are appended right after their parent. For root A with children B
                // (holding C) and D, the list reads A, B, C, D.
                accounts.AddRange(GetAccountsToAdd(account, item.Accounts));
            }
        }

        foreach (var item in accounts)
        {
            // Adds accounts one at a time in list order, so every parent is added before its
            // children.
            await Repository.AddAsync(item, cancellationToken);
        }

        return accounts.ToArray();
    }

    public virtual async Task ApplyEntriesAsync(IEnumerable<JournalEntry> entries, CancellationToken cancellationToken = default)
    {
        // Materialises the sequence once, so it is not enumerated again by the Select and the
        // loop.
        var journalEntries = entries.ToArray();
        if (journalEntries.Length < 1)
        {
            return;
        }

        // Each account is loaded once. Entries for X, X and Y load [X, Y], and X.Apply then runs
        // twice on the same instance.
        var accountIds = journalEntries.Select(x => x.AccountId).Distinct().ToArray();
        var accounts = await GetAsync(accountIds, cancellationToken);
        foreach (var entry in journalEntries)
        {
            if (!accounts.TryGetValue(entry.AccountId, out var account))
            {
                // One unknown account aborts the whole batch before any update is written.
                throw new InvalidOperationException("Account " + entry.AccountId + " not found");
            }

            account.Apply(entry);
        }

        // Every loaded account is sent for update once, after all entries are applied.
        await UpdateRangeAsync(accounts.Values, cancellationToken);
    }

    public virtual Task<JournalEntry[]> GetEntriesAsync(AccountId accountId, JournalEntryId? idGt = default, int limit = 25, CancellationToken cancellationToken = default)
    {
        // Pages entries after the optional idGt, 25 per call by default.
        return Repository.GetEntriesAsync(accountId, idGt, limit, cancellationToken);
    }

    public virtual Task<TAccount> FindAsync(AccountId id, CancellationToken cancellationToken = default)
    {
        return Repository.FindAsync(id, cancellationToken);
    }

    public virtual async Task<Dictionary<AccountId, TAccount>> GetAsync(IEnumerable<AccountId> ids, CancellationToken cancellationToken = default)
    {
        var idArr = ids.ToArray();
        // Empty input returns an empty dictionary without calling the repository.
        if (idArr.Length < 1)
        {
            return new();
        }

        var accounts = await Repository.GetAsync(idArr, cancellationToken);
        // Keyed by Id, so ToDictionary throws if the repository returns two accounts with the same
        // Id.
        return accounts.ToDictionary(x => x.Id);
    }

    /// <summary>
    /// Same shape as GetAsync(ids) but backed by the repository's FindAsync.
    /// </summary>
    public virtual async Task<Dictionary<AccountId, TAccount>> FindAsync(IEnumerable<AccountId> ids, CancellationToken cancellationToken = default)
    {
        var idArr = ids.ToArray();
        if (idArr.Length < 1)
        {
            return new();
        }

        var accounts = await Repository.FindAsync(idArr, cancellationToken);
        return accounts.ToDictionary(x => x.Id);
    }

    public virtual Task<TAccount[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default) where TQuery : GetAccountsQuery<TAccount>
    {
        return Repository.GetAsync(query, cancellationToken);
    }

    public virtual Task<TAccount[]> GetAsync<TQuery>(TransactionAccountOption option, TQuery query, CancellationToken cancellationToken = default) where TQuery : GetAccountsQuery<TAccount>
    {
        // Sets the option on the caller's query object itself, so the caller's query keeps the new
        // TransactionOption afterwards.
        query.TransactionOption = option;
        return GetAsync(query, cancellationToken);
    }

    public virtual Task<TAccount[]> GetAsync(IQueryable<TAccount> queryable, CancellationToken cancellationToken = default)
    {
        return Repository.GetAsync(queryable, cancellationToken);
    }

    public virtual IQueryable<TAccount> GetQueryable<TQuery>(TQuery query) where TQuery : GetAccountsQuery<TAccount>
    {
        return Repository.GetQueryable(query);
    }

    public virtual IQueryable<TAccount> GetQueryable()
    {
        return Repository.GetQueryable();
    }

    public virtual Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        // Passes save straight to the repository. Whether the add, update and delete methods above
        // persist without it depends on the repository.
        return Repository.SaveChangesAsync(cancellationToken);
    }

    public virtual async Task UpdateAsync(TAccount account, CancellationToken cancellationToken = default)
    {
        await Repository.UpdateAsync(account, cancellationToken);
    }

    public virtual async Task UpdateRangeAsync(IEnumerable<TAccount> accounts, CancellationToken cancellationToken = default)
    {
        await Repository.UpdateRangeAsync(accounts, cancellationToken);
    }

    /// <summary>
    /// Removal is delegated whole to the repository. The deleted account check in AddAsync shows
    /// that soft-deleted accounts may remain in storage.
    /// </summary>
    public virtual Task DeleteAsync(TAccount account, CancellationToken cancellationToken = default)
    {
        return Repository.DeleteAsync(account, cancellationToken);
    }

    public virtual Task DeleteRangeAsync(IEnumerable<TAccount> accounts, CancellationToken cancellationToken = default)
    {
        return Repository.DeleteRangeAsync(accounts, cancellationToken);
    }

    public virtual Task DeleteAsync(AccountId accountId, CancellationToken cancellationToken = default)
    {
        return Repository.DeleteAsync(accountId, cancellationToken);
    }

    /// <summary>
    /// Each child inherits BusinessId, ParentId and Nature from the account built just above it, and
    /// nesting has no depth limit because the method recurses into Accounts.
    /// </summary>
    protected virtual List<TAccount> GetAccountsToAdd(Account parent, IEnumerable<AccountTreeRequest.AddAccountRequest> children)
    {
        var accounts = new List<TAccount>();
        foreach (var child in children)
        {
            var account = new TAccount()
            {
                Name = child.Name,
                Note = child.Note,
                Id = AccountId.New(),
                BusinessId = parent.BusinessId,
                Nature = parent.Nature,
                ParentId = parent.Id,
                Number = child.Number,
                IsTransactional = child.IsTransactional,
                IsProfitCenterEligible = child.IsProfitCenterEligible
            };
            // Children are appended in input order, each one followed at once by its own subtree.
            accounts.Add(account);

            if (child.Accounts?.Length > 0)
            {
                accounts.AddRange(GetAccountsToAdd(account, child.Accounts));
            }
        }

        return accounts;
    }

    public virtual Task<TAccount?> TryFindFrequentlyUsedAccountAsync(Guid businessId, CommonAccountOption option, CancellationToken cancellationToken = default)
    {
        // Always null here, so FindFrequentlyUsedAccountAsync throws unless a derived chart
        // overrides this lookup.
        return Task.FromResult(default(TAccount));
    }

    public virtual Task<TAccount?> TryFindFrequentlyUsedParentAccountAsync(Guid businessId, CommonAccountOption option, CancellationToken cancellationToken = default)
    {
        // Always null in this class, the same as the account lookup above.
        return Task.FromResult(default(TAccount));
    }

    /// <summary>
    /// The Try lookup, or an InvalidOperationException when it finds no account.
    /// </summary>
    public virtual async Task<TAccount> FindFrequentlyUsedAccountAsync(Guid businessId, CommonAccountOption option, CancellationToken cancellationToken = default)
    {
        return await TryFindFrequentlyUsedAccountAsync(businessId, option, cancellationToken)
               ?? throw new InvalidOperationException($"Account for option {option} not found.");
    }

    public virtual Task<BalanceSummaryResponse[]> GetBalanceSheetAsync(Guid businessId, GetBalanceSummaryQuery query, CancellationToken cancellationToken = default)
    {
        // Both reports call CalculateBalanceSummaryAsync with the same arguments and a null third
        // argument, so they differ only if a derived chart overrides one of them.
        return Repository.CalculateBalanceSummaryAsync(businessId, query, null, cancellationToken);
    }

    public virtual Task<BalanceSummaryResponse[]> GetTrialBalanceAsync(Guid businessId, GetBalanceSummaryQuery query, CancellationToken cancellationToken = default)
    {
        return Repository.CalculateBalanceSummaryAsync(businessId, query, null, cancellationToken);
    }
}
