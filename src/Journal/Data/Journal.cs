/*
 * Records accounting transactions with their journal entries, reads them back, reverses their
 * effect on account balances and builds account statements with running balances. Appending checks
 * the transaction, its entries and the accounts they name through a chart of accounts resolved for
 * the account type, then stores the transaction, stores the entries and applies them to the
 * accounts, in that order. Charts of accounts, transaction repositories and the profit center
 * service are resolved from the service provider on each call, and a missing registration throws
 * InvalidOperationException. Overloads without an account type use the base Account type.
 */
namespace ProjectLegolas.Journal.Data;

using Accounts.Data;
using Accounts.Entities;
using Dtos;
using Entities;
using JetBrains.Annotations;
using Monetary;
using ProfitCenters.Entities;
using ProfitCenters.Services;

/// <summary>
/// Every public member is virtual except GetAccountStatementsAsync and SaveChangesAsync, so a
/// subclass can replace append, read, update, delete and revert behaviour one method at a time.
/// </summary>
[UsedImplicitly]
public class Journal : IJournal
{
    /// <summary>
    /// Serves journal entries of every transaction type; transaction repositories, by contrast, are
    /// resolved per transaction type at call time.
    /// </summary>
    protected readonly IJournalEntryRepository<JournalEntry> JournalEntryRepository;
    /// <summary>
    /// Used only when a transaction being appended has a null, empty or whitespace Number.
    /// </summary>
    protected readonly ITransactionNumberGenerator TransactionNumberGenerator;
    /// <summary>
    /// Resolves services closed over the account or transaction type of the current call, since
    /// those generic types are only known per call.
    /// </summary>
    protected readonly IServiceProvider ServiceProvider;

    public Journal(
        IJournalEntryRepository<JournalEntry> journalEntryRepository,
        IServiceProvider serviceProvider,
        ITransactionNumberGenerator transactionNumberGenerator)
    {
        JournalEntryRepository = journalEntryRepository;
        ServiceProvider = serviceProvider;
        TransactionNumberGenerator = transactionNumberGenerator;
    }

    /// <summary>
    /// Throwing form of TryAppendAsync: a rejected append becomes an InvalidOperationException
    /// whose message is the returned error text.
    /// </summary>
    public virtual async Task AppendAsync<TAccount, TTransaction>(
        TTransaction transaction,
        CancellationToken cancellationToken = default)
        where TAccount : Account
        where TTransaction : Transaction, new()
    {
        var (success, error) = await TryAppendAsync<TAccount, TTransaction>(transaction, cancellationToken);

        if (!success)
        {
            throw new InvalidOperationException(error);
        }
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure returns (false, reason) before anything is
    /// stored: transaction validity, entries present and non-null, all accounts found, each account
    /// valid for this transaction type and in the transaction's business, then the profit center
    /// rules. Only when all pass are the three writes performed.
    /// </summary>
    public virtual async Task<(bool success, string error)> TryAppendAsync<TAccount, TTransaction>(
        TTransaction transaction,
        CancellationToken cancellationToken = default)
        where TAccount : Account
        where TTransaction : Transaction, new()
    {
        if (!transaction.IsValid())
        {
            return (false, "InvalidTransaction");
        }

        // Takes one array of the entries so the checks, the profit center assignment and all three
        // writes work on the same set.
        JournalEntry[] entries = [..transaction.JournalEntries];

        // An empty list or any null element is rejected here, before the account lookup reads
        // AccountId from each entry.
        if (entries.Length < 1 || entries.Any(x => x == null))
        {
            return (false, "NoJournalEntries");
        }

        IChartOfAccounts<TAccount>
            chartOfAccounts = ServiceProvider.GetService(typeof(IChartOfAccounts<TAccount>)) as IChartOfAccounts<TAccount> ??
                              throw new InvalidOperationException($"No service found for {typeof(IChartOfAccounts<TAccount>)}");

        // Duplicates are removed so the count check compares distinct ids with distinct accounts;
        // entries on accounts A, A and B give two ids, and two accounts must come back.
        AccountId[] accountIds = entries.Select(x => x.AccountId).Distinct().ToArray();
        TAccount[] accounts = [..(await chartOfAccounts.FindAsync(accountIds, cancellationToken)).Values];
        // An entry for an account that the chart does not hold rejects the append.
        if (accounts.Length != accountIds.Length)
        {
            return (false, "Not all accounts were found.");
        }

        // Accounts allowed to carry a profit center; it decides which entries take the
        // transaction's profit center below.
        HashSet<AccountId> profitCenterEligibleAccountIds = accounts
            .Where(x => x.IsProfitCenterEligible)
            .Select(x => x.Id)
            .ToHashSet();

        foreach (TAccount account in accounts)
        {
            if (!await chartOfAccounts.IsValidAccountForTransactionAsync<TTransaction>(account, cancellationToken))
            {
                return (false, $"Account {account.Name} ({account.Number}) is not valid for transaction {transaction.GetType().Name}.");
            }

            if (account.BusinessId != transaction.BusinessId)
            {
                return (false, "Account " + account.Name + " doesn't belong to the same business as the transaction");
            }
        }

        // A number the caller supplied is kept; the generator is asked only when none was given.
        if (string.IsNullOrWhiteSpace(transaction.Number))
        {
            transaction.Number = await TransactionNumberGenerator.GenerateAsync(transaction, cancellationToken);
        }

        // A transaction-level profit center needs at least one eligible account among the entries
        // to attach to.
        if (transaction.ProfitCenterId.HasValue && profitCenterEligibleAccountIds.Count == 0)
        {
            return (false, "NoProfitCenterEligibleAccounts");
        }

        // An entry without its own profit center takes the transaction's one if its account is
        // eligible and is set to null otherwise. An entry that already has one is kept only for a
        // ManualTransaction on an eligible account. When the transaction has no profit center,
        // this block is skipped and entry values are left as they are.
        if (transaction.ProfitCenterId.HasValue && profitCenterEligibleAccountIds.Count > 0)
        {
            foreach (JournalEntry entry in entries)
            {
                if (!entry.ProfitCenterId.HasValue)
                {
                    entry.ProfitCenterId = profitCenterEligibleAccountIds.Contains(entry.AccountId)
                        ? transaction.ProfitCenterId
                        : null;

                    continue;
                }

                // typeof compares exact types, so a class derived from ManualTransaction does not
                // get the manual exemption.
                if (typeof(TTransaction) != typeof(ManualTransaction) ||
                    !profitCenterEligibleAccountIds.Contains(entry.AccountId))
                {
                    return (false, "ProfitCenterIdNotAllowed");
                }
            }
        }

        // Resolved only after every check has passed, so a rejected append never needs this
        // registration.
        ITransactionRepository<TTransaction>
            transactionRepository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                                    throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        // The three writes are awaited one after another with no try/catch, so an exception
        // part-way reaches the caller after the earlier calls have already run.
        await transactionRepository.AddAsync(transaction, cancellationToken);
        await JournalEntryRepository.AddAsync(entries, cancellationToken);
        await chartOfAccounts.ApplyEntriesAsync(entries, cancellationToken);

        return (true, string.Empty);
    }

    /// <summary>
    /// Fixes the account type to Account, so the chart of accounts registered for the base type
    /// checks and updates the accounts.
    /// </summary>
    public virtual Task AppendAsync<TTransaction>(
        TTransaction transaction,
        CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
    {
        return AppendAsync<Account, TTransaction>(
            transaction,
            cancellationToken
        );
    }

    public virtual Task<(bool success, string error)> TryAppendAsync<TTransaction>(
        TTransaction transaction,
        CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
    {
        return TryAppendAsync<Account, TTransaction>(
            transaction,
            cancellationToken
        );
    }

    /// <summary>
    /// Both entry reads pass straight to the journal entry repository, with no service resolution.
    /// </summary>
    public virtual Task<JournalEntry[]> GetEntriesAsync(
        TransactionId transactionId,
        CancellationToken cancellationToken = default)
    {
        return JournalEntryRepository.GetAsync(transactionId, cancellationToken);
    }

    public virtual Task<JournalEntry[]> GetEntriesAsync(
        GetEntriesQuery<JournalEntry> getEntriesQuery,
        CancellationToken cancellationToken = default)
    {
        return JournalEntryRepository.GetAsync(getEntriesQuery, cancellationToken);
    }

    /// <summary>
    /// Each transaction read resolves the repository for the concrete transaction type; an
    /// unregistered type throws instead of giving an empty result.
    /// </summary>
    public virtual Task<TTransaction[]> GetTransactionsAsync<TTransaction>(
        GetTransactionsQuery<TTransaction> query,
        CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
    {
        ITransactionRepository<TTransaction>
            repository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                         throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        return repository.GetAsync(query, cancellationToken);
    }

    public virtual IQueryable<TTransaction> GetTransactionsQueryable<TTransaction>(GetTransactionsQuery<TTransaction> query)
        where TTransaction : Transaction, new()
    {
        ITransactionRepository<TTransaction>
            repository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                         throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        return repository.GetQueryable(query);
    }

    public virtual IQueryable<TTransaction> GetTransactionsQueryable<TTransaction>()
        where TTransaction : Transaction, new()
    {
        ITransactionRepository<TTransaction>
            repository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                         throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        return repository.GetQueryable();
    }

    public virtual Task<TTransaction> GetTransactionAsync<TTransaction>(
        TransactionId id,
        CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
    {
        ITransactionRepository<TTransaction>
            repository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                         throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        return repository.FindAsync(id, cancellationToken);
    }

    /// <summary>
    /// Calls only the transaction repository; no entry or account balance step is taken here.
    /// </summary>
    public virtual Task UpdateAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
    {
        ITransactionRepository<TTransaction>
            repository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                         throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        return repository.UpdateAsync(transaction, cancellationToken);
    }

    /// <summary>
    /// Deletion reverts the entries on their accounts first and then deletes the transaction, so if
    /// reverting throws, the delete call is never made.
    /// </summary>
    public virtual async Task DeleteAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
    {
        await DeleteAsync<Account, TTransaction>(transaction, cancellationToken);
    }

    public virtual async Task DeleteAsync<TAccount, TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account
        where TTransaction : Transaction, new()
    {
        await RevertAsync<TTransaction, TAccount>(transaction, cancellationToken);

        ITransactionRepository<TTransaction>
            repository = ServiceProvider.GetService(typeof(ITransactionRepository<TTransaction>)) as ITransactionRepository<TTransaction> ??
                         throw new InvalidOperationException($"No service found for {typeof(ITransactionRepository<TTransaction>)}");

        await repository.DeleteAsync(transaction, cancellationToken);
    }

    /// <summary>
    /// Undoes each entry on its account in memory, then saves every account once. It throws rather
    /// than returning an error: for fewer than two entries, when an account is missing, or when an
    /// account belongs to another business. Reading entries from the transaction object means it
    /// must arrive with its JournalEntries loaded.
    /// </summary>
    public virtual async Task RevertAsync<TTransaction, TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new()
        where TAccount : Account
    {
        if (transaction.JournalEntries.Count < 2)
        {
            throw new InvalidOperationException("Cannot revert a transaction with no journal entries.");
        }

        IChartOfAccounts<TAccount>
            chartOfAccounts = ServiceProvider.GetService(typeof(IChartOfAccounts<TAccount>)) as IChartOfAccounts<TAccount> ??
                              throw new InvalidOperationException($"No service found for {typeof(IChartOfAccounts<TAccount>)}");

        AccountId[] accountIds = transaction.JournalEntries.Select(x => x.AccountId).Distinct().ToArray();
        Dictionary<AccountId, TAccount> accounts = await chartOfAccounts.FindAsync(accountIds, cancellationToken);

        if (accounts.Count != accountIds.Length)
        {
            throw new InvalidOperationException("Not all accounts were found.");
        }

        foreach (var entry in transaction.JournalEntries)
        {
            TAccount account = accounts[entry.AccountId];

            if (account.BusinessId != transaction.BusinessId)
            {
                throw new InvalidOperationException("Account " + account.Name + " doesn't belong to the same business as the transaction");
            }

            account.Revert(entry);
        }

        // Saving per distinct account means an account touched by several entries is written once,
        // with all of its reverts already applied.
        foreach ((_, TAccount account) in accounts)
        {
            await chartOfAccounts.UpdateAsync(account, cancellationToken);
        }
    }

    /// <summary>
    /// Builds one row per journal entry of an account, filtered and paged by the query and sorted
    /// by timestamp, each with a running balance. An unknown account or an empty page returns an
    /// empty array. Profit center details for all rows come from a single batched lookup.
    /// </summary>
    public async Task<AccountStatement[]> GetAccountStatementsAsync<TAccount>(
        GetAccountStatementsQuery query,
        CancellationToken cancellationToken = default)
        where TAccount : Account
    {
        IChartOfAccounts<TAccount>
            chartOfAccountsInstance = ServiceProvider.GetService(typeof(IChartOfAccounts<TAccount>)) as IChartOfAccounts<TAccount> ??
                                      throw new InvalidOperationException($"No service found for {typeof(IChartOfAccounts)}");

        TAccount? account = await chartOfAccountsInstance.FindAsync(query.AccountId, cancellationToken);

        if (account is null)
        {
            return [];
        }

        // Take and Skip become Limit and Offset, so the repository applies paging before any
        // balance is computed here.
        GetEntriesQuery<JournalEntry> entriesQuery = new()
        {
            AccountIds = [query.AccountId],
            Currency = query.Currency,
            Limit = query.Take,
            Offset = query.Skip,
            ProfitCenterIds = query.ProfitCenterIds,
            TimestampGte = query.TimestampGte,
            TimestampLte = query.TimestampLte,
            TimestampGt = query.TimestampGt,
            TimestampLt = query.TimestampLt,
            Sort = "timestamp",
        };
        JournalEntry[] entries = await JournalEntryRepository.GetAsync(entriesQuery, cancellationToken);

        if (entries.Length == 0)
        {
            return [];
        }

        // Distinct profit center ids are fetched in one call; the rows then index the result
        // directly, so an id the service does not return makes the indexer throw
        // KeyNotFoundException.
        HashSet<ProfitCenterId> profitCenterIds = entries
            .Where(x => x.ProfitCenterId is not null)
            .Select(x => x.ProfitCenterId!.Value)
            .ToHashSet();
        IProfitCenterService profitCenterService = ServiceProvider.GetService(typeof(IProfitCenterService)) as IProfitCenterService ??
                                                   throw new InvalidOperationException($"No service found for {typeof(IProfitCenterService)}");
        Dictionary<ProfitCenterId, ProfitCenters.Entities.ProfitCenter> profitCenters = await profitCenterService.GetAsync(profitCenterIds, cancellationToken);
        AccountStatement[] accountStatements = entries.Select(x =>
                new AccountStatement
                {
                    Id = x.Id,
                    Amount = x.Money.Amount,
                    Note = x.Note,
                    TransactionType = x.TransactionType,
                    Timestamp = x.Timestamp,
                    TransactionId = x.TransactionId,
                    Type = x.Type,
                    ProfitCenter = x.ProfitCenterId is null
                        ? null
                        : new ProfitCenters.Dtos.ProfitCenterResponse
                        {
                            Id = x.ProfitCenterId.Value,
                            Name = profitCenters[x.ProfitCenterId.Value].Name,
                            BusinessId = profitCenters[x.ProfitCenterId.Value].BusinessId,
                            BranchId = profitCenters[x.ProfitCenterId.Value].BranchId,
                        },
                })
            .ToArray();

        decimal opening = default;

        // The opening balance is fetched only when the page came back full (at least Take rows). A
        // shorter page is treated as holding the whole history, so the running balance starts from
        // zero. The sums cover entries before the timestamp of the first entry in the page, which
        // is the earliest one because entries are sorted by timestamp.
        if (accountStatements.Length >= query.Take)
        {
            // The repository returns per-type sums for this account and currency relative to the
            // first row's timestamp, and they are folded into one opening figure by the same sign
            // rule used for the rows.
            Dictionary<JournalEntryType, Amount>
                sums = await JournalEntryRepository.GetSumByTypeBeforeAsync(query.AccountId, query.Currency, entries[0].Timestamp, cancellationToken);
            opening = CalculateRunningBalance(account.Nature, sums);
        }

        decimal running = opening;

        foreach (AccountStatement statement in accountStatements)
        {
            // On a DebitNormal account a debit subtracts and a credit adds; on any other nature a
            // credit subtracts and a debit adds. For example, a DebitNormal account with opening 0
            // and rows Debit 50 then Credit 20 gets balances -50 and -30.
            decimal balance = account.Nature is AccountNature.DebitNormal
                ? statement.Type is JournalEntryType.Debit ? -statement.Amount.Value : statement.Amount.Value
                : statement.Type is JournalEntryType.Credit ? -statement.Amount.Value : statement.Amount.Value;
            running += balance;
            statement.Balance = running;
        }

        // The carried-forward line is added only for a full, unpaginated page with a non-zero
        // opening balance. In every other case the rows are returned as they are.
        if (accountStatements.Length < query.Take || query.IsPaginated || opening == decimal.Zero)
        {
            return accountStatements;
        }

        // Prepends a synthetic row for the opening balance: empty id, no transaction or profit
        // center, dated at the first row's timestamp, with its Type set by the account nature, a
        // fixed note, and both Amount and Balance built from opening with its sign. The rows after
        // it already include opening in their balances.
        AccountStatement[] balanceForward =
        [
            new AccountStatement
            {
                Id = JournalEntryId.Empty,
                Amount = Amount.From(opening),
                Note = "رصيد مدور",
                TransactionType = "StartingBalance",
                Timestamp = accountStatements[0].Timestamp,
                TransactionId = null,
                Type = account.Nature is AccountNature.DebitNormal ? JournalEntryType.Debit : JournalEntryType.Credit,
                Balance = opening,
                ProfitCenter = null,
            },

            ..accountStatements,
        ];

        return balanceForward;
    }

    /// <summary>
    /// Uses the same sign rule as the statement rows; a DebitNormal account with sums Debit 100 and
    /// Credit 30 gives -100 + 30 = -70. An empty dictionary gives zero. Any type other than the one
    /// subtracted for that nature counts as positive.
    /// </summary>
    protected virtual decimal CalculateRunningBalance(AccountNature nature, Dictionary<JournalEntryType, Amount> sum)
    {
        return sum
            .Select(x => nature is AccountNature.DebitNormal
                ? x.Key == JournalEntryType.Debit ? -x.Value.Value : x.Value.Value
                : x.Key == JournalEntryType.Credit ? -x.Value.Value : x.Value.Value)
            .Sum();
    }

    /// <summary>
    /// Returns the journal entry repository's save result; no method in this class calls it.
    /// </summary>
    public async Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        return await JournalEntryRepository.SaveChangesAsync(cancellationToken);
    }
}
