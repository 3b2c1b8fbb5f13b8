/*
 * Records accounting transactions with their journal entries and applies those entries to accounts
 * held by a chart of accounts, which is resolved from the service provider for each account type.
 * TryAppendAsync is the core path. It checks the transaction and its entries, loads the distinct
 * accounts, and validates each one against the transaction type and business. It then fills in a
 * missing transaction number and propagates or checks profit-center ids. Finally it adds the
 * transaction, stores copies of the entries, and applies further copies to the chart. RevertAsync
 * undoes applied entries on the accounts, and the remaining reads, updates and deletes go straight
 * to the repositories.
 */
using System.Diagnostics.CodeAnalysis;
using ProjectLegolas.Accounts.Data;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;

namespace ProjectLegolas.Journal.Data;

[Obsolete("Use IJournal and Journal instead.")]
public class Journal<TTransaction, TJournalEntry> : IJournal<TTransaction, TJournalEntry>
    where TTransaction : Transaction
    where TJournalEntry : JournalEntry, new()
{
    protected readonly IJournalEntryRepository<TJournalEntry> JournalEntryRepository;
    protected readonly ITransactionRepository<TTransaction> TransactionRepository;
    protected readonly ITransactionNumberGenerator TransactionNumberGenerator;
    /// <summary>
    /// The chart of accounts is looked up here per call, because its account type is a method type
    /// parameter rather than a class one.
    /// </summary>
    protected readonly IServiceProvider ServiceProvider;

    public Journal(
        ITransactionRepository<TTransaction> transactionRepository,
        IJournalEntryRepository<TJournalEntry> journalEntryRepository,
        IServiceProvider serviceProvider,
        ITransactionNumberGenerator transactionNumberGenerator)
    {
        TransactionRepository = transactionRepository;
        JournalEntryRepository = journalEntryRepository;
        ServiceProvider = serviceProvider;
        TransactionNumberGenerator = transactionNumberGenerator;
    }

    public virtual async Task AppendAsync<TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account
    {
        // Turns the failure reason from TryAppendAsync into the exception message.
        var (success, reason) = await TryAppendAsync<TAccount>(transaction, cancellationToken);

        if (!success) throw new InvalidOperationException(reason);
    }

    public virtual async Task<(bool success, string error)> TryAppendAsync<TAccount>(TTransaction transaction,
        CancellationToken cancellationToken = default) where TAccount : Account
    {
        // Rejects the transaction before any repository or chart is touched.
        if (!transaction.IsValid()) return (false, "InvalidTransaction");

        var journalEntries = transaction.JournalEntries.Cast<TJournalEntry>().ToArray();

        // A null element survives Cast for a reference type, so it is checked here together with
        // an empty entry list.
        if (journalEntries.Length < 1 || journalEntries.Any(x => x == null))
            return (false, "NoJournalEntries");

        // A missing chart registration throws instead of returning a failure tuple.
        var chartOfAccounts = ServiceProvider.GetService(typeof(IChartOfAccounts<TAccount>)) as IChartOfAccounts<TAccount>
                              ?? throw new InvalidOperationException(
                                  $"No service found for {typeof(IChartOfAccounts<TAccount>)}");

        // Distinct ids let the count check below work: entries on accounts A, A and B give two
        // ids, so the chart must return two accounts.
        var accountIds = journalEntries.Select(x => x.AccountId).Distinct().ToArray();

        var accounts = (await chartOfAccounts.FindAsync(accountIds, cancellationToken)).Values.ToArray();
        // An entry for an account that the chart does not hold rejects the append.
        if (accounts.Length != accountIds.Length)
            return (false, "Not all accounts were found.");

        #region Validation

        // The first failing account ends validation with its message; nothing has been written
        // yet.
        foreach (var account in accounts)
        {
            var isValidAccountForTransaction = await chartOfAccounts.IsValidAccountForTransactionAsync<TTransaction>(account,
                cancellationToken);

            if (!isValidAccountForTransaction)
                return (false, $"Account {account.Name} ({account.Number}) is not valid for transaction {transaction.GetType().Name}.");

            if (account.BusinessId != transaction.BusinessId)
                return (false, $"Account {account.Name} doesn't belong to the same business as the transaction");
        }

        if (string.IsNullOrWhiteSpace(transaction.Number))
        {
            // A number is generated only when the existing one is null, empty or whitespace. This
            // runs before the profit-center checks, so a later rejection still leaves the
            // generated number on the transaction object.
            transaction.Number = await TransactionNumberGenerator.GenerateAsync(transaction, cancellationToken);
        }

        // Get profit center eligible accounts
        var profitCenterEligibleAccounts = accounts
            .Where(x => x.IsProfitCenterEligible)
            .Select(x => x.Id)
            .ToHashSet();

        // If the transaction has a profit center then there must be at least one profit center eligible account
        if (transaction.ProfitCenterId.HasValue && profitCenterEligibleAccounts.Count == 0)
            return (false, "NoProfitCenterEligibleAccounts");

        if (transaction.ProfitCenterId.HasValue && profitCenterEligibleAccounts.Count > 0)
        {
            foreach (var journalEntry in journalEntries)
            {
                // An entry without its own profit center inherits the transaction's only if its
                // account is eligible. For example, with transaction profit center P, eligible
                // account A and ineligible account B, the A entry gets P and the B entry stays
                // null.
                if (journalEntry.ProfitCenterId == null)
                {
                    journalEntry.ProfitCenterId =
                        profitCenterEligibleAccounts.Contains(journalEntry.AccountId)
                            ? transaction.ProfitCenterId
                            : null;
                    continue;
                }

                // An entry that already carries a profit center is accepted only when TTransaction
                // is exactly ManualTransaction, since subclasses fail this type equality. Its
                // account must also be eligible.
                if (typeof(TTransaction) != typeof(ManualTransaction))
                    return (false, "ProfitCenterIdNotAllowed");

                if (!profitCenterEligibleAccounts.Contains(journalEntry.AccountId))
                    return (false, "ProfitCenterIdNotAllowed");
            }
        }

        #endregion
        
        // Writes begin only after every check has passed. From here on, failures surface as
        // exceptions rather than as a false result.
        await TransactionRepository.AddAsync(transaction, cancellationToken);

        // Builds new entry objects field by field, so the repository receives instances separate
        // from those held by the transaction.
        var entries = journalEntries.Select(e => new TJournalEntry
            {
                Id = e.Id,
                AccountId = e.AccountId,
                TransactionId = e.TransactionId,
                ProfitCenterId = e.ProfitCenterId,
                TransactionType = e.TransactionType,
                Money = new(e.Money.Currency, e.Money.Amount),
                Type = e.Type,
                Note = e.Note,
                Timestamp = e.Timestamp
            })
            .ToArray();

        await JournalEntryRepository.AddAsync(new JournalEntryRepositoryAppendEntries<TJournalEntry>(entries),
            cancellationToken);

        // A second, independent set of copies goes to the chart, so applying entries to accounts
        // shares no instances with what the repository stored.
        var accountEntries = journalEntries.Select(e =>
            new TJournalEntry
            {
                Id = e.Id,
                AccountId = e.AccountId,
                TransactionId = e.TransactionId,
                ProfitCenterId = e.ProfitCenterId,
                TransactionType = e.TransactionType,
                Money = new(e.Money.Currency, e.Money.Amount),
                Type = e.Type,
                Note = e.Note,
                Timestamp = e.Timestamp
            }).ToArray();

        await chartOfAccounts.ApplyEntriesAsync(accountEntries, cancellationToken);

        // Success is reported with an empty error string.
        return (true, string.Empty);
    }

    /// <summary>
    /// Uses the base Account type, which resolves IChartOfAccounts&lt;Account&gt; from the service
    /// provider.
    /// </summary>
    public virtual Task AppendAsync(TTransaction transaction, CancellationToken cancellationToken = default)
    {
        return AppendAsync<Account>(transaction, cancellationToken);
    }

    public virtual Task<(bool success, string error)> TryAppendAsync(TTransaction transaction,
        CancellationToken cancellationToken = default)
    {
        return TryAppendAsync<Account>(transaction, cancellationToken);
    }

    /// <summary>
    /// Looks up the stored entries of one transaction through the entry repository.
    /// </summary>
    public virtual Task<TJournalEntry[]> GetEntriesAsync(TransactionId transactionId,
        CancellationToken cancellationToken = default)
    {
        return JournalEntryRepository.GetAsync(transactionId, cancellationToken);
    }

    public virtual Task<TJournalEntry[]> GetEntriesAsync(GetEntriesQuery<TJournalEntry> getEntriesQuery,
        CancellationToken cancellationToken = default)
    {
        return JournalEntryRepository.GetAsync(getEntriesQuery, cancellationToken);
    }

    public virtual Task<TTransaction[]> GetTransactionsAsync(GetTransactionsQuery<TTransaction> query,
        CancellationToken cancellationToken = default)
    {
        return TransactionRepository.GetAsync(query, cancellationToken);
    }

    /// <summary>
    /// Returns the repository's queryable, so filtering and execution are deferred to the caller.
    /// </summary>
    public virtual IQueryable<TTransaction> GetTransactionsQueryable(GetTransactionsQuery<TTransaction> query)
    {
        return TransactionRepository.GetQueryable(query);
    }

    public virtual IQueryable<TTransaction> GetTransactionsQueryable()
    {
        return TransactionRepository.GetQueryable();
    }

    public virtual Task<TTransaction?> GetTransactionAsync(TransactionId id,
        CancellationToken cancellationToken = default)
    {
        return TransactionRepository.FindAsync(id, cancellationToken);
    }

    /// <summary>
    /// Passes straight to the transaction repository, skipping the validation and chart steps that
    /// TryAppendAsync performs.
    /// </summary>
    public virtual Task UpdateAsync(TTransaction transaction, CancellationToken cancellationToken = default)
    {
        return TransactionRepository.UpdateAsync(transaction, cancellationToken);
    }

    public virtual Task DeleteAsync(TTransaction transaction, CancellationToken cancellationToken = default)
    {
        return TransactionRepository.DeleteAsync(transaction, cancellationToken);
    }

    public virtual async Task RevertAndDeleteAsync<TAccount>(TTransaction transaction,
        CancellationToken cancellationToken = default) where TAccount : Account
    {
        // Reverting first means that, if the revert throws, the delete is never reached.
        await RevertAsync<TAccount>(transaction, cancellationToken);
        await TransactionRepository.DeleteAsync(transaction, cancellationToken);
    }

    public virtual async Task RevertAsync<TAccount>(TTransaction transaction,
        CancellationToken cancellationToken = default) where TAccount : Account
    {
        // Any transaction with fewer than two entries throws, including one with a single entry,
        // even though the message speaks of none.
        if (transaction.JournalEntries.Count < 2)
            throw new InvalidOperationException("Cannot revert a transaction with no journal entries.");

        var chartOfAccounts = ServiceProvider.GetService(typeof(IChartOfAccounts<TAccount>)) as IChartOfAccounts<TAccount>
                              ?? throw new InvalidOperationException(
                                  $"No service found for {typeof(IChartOfAccounts<TAccount>)}");

        var accountIds = transaction.JournalEntries.Select(x => x.AccountId).Distinct().ToArray();

        // The result is keyed by account id; it is indexed by AccountId below and its Count is
        // compared with the distinct ids.
        var accounts = await chartOfAccounts.FindAsync(accountIds, cancellationToken);

        if (accounts.Count != accountIds.Length)
            throw new InvalidOperationException("Not all accounts were found.");

        // A business mismatch here can throw after earlier accounts were already reverted in
        // memory. Updates run only after the loop completes, so none of those changes are passed
        // to UpdateAsync.
        foreach (var journalEntry in transaction.JournalEntries)
        {
            var account = accounts[journalEntry.AccountId];

            if (account.BusinessId != transaction.BusinessId)
                throw new InvalidOperationException("Account " + account.Name +
                                                    " doesn't belong to the same business as the transaction");

            account.Revert(journalEntry);
        }

        // Each found account is updated once, even when several entries touched it.
        foreach (var (_, account) in accounts)
            await chartOfAccounts.UpdateAsync(account, cancellationToken);
    }

    public virtual async Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        // Returns whatever count the transaction repository's save reports.
        return await TransactionRepository.SaveChangesAsync(cancellationToken);
    }
}
