/*
 * Declares the journal contract in which the transaction type is chosen per call instead of being
 * fixed on the interface; each such method needs a Transaction subclass with a parameterless
 * constructor. Transactions are appended, optionally through a try variant that returns a success
 * flag and error string, then read back as entries or transactions, updated, deleted or reverted,
 * with SaveChangesAsync declared separately. It also builds account statements for a chosen
 * account type.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ProjectLegolas.Journal.Data;

public interface IJournal
{
    Task AppendAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new();
    /// <summary>
    /// Here TAccount comes before TTransaction, while RevertAsync takes TTransaction first, so the
    /// order of type arguments differs between methods.
    /// </summary>
    Task AppendAsync<TAccount, TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account where TTransaction : Transaction, new();
    Task<(bool success, string error)> TryAppendAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new();
    Task<(bool success, string error)> TryAppendAsync<TAccount, TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account where TTransaction : Transaction, new();
    Task<JournalEntry[]> GetEntriesAsync(TransactionId transactionId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Entry reads are not generic: they return the base JournalEntry type, for one transaction id
    /// or through a GetEntriesQuery of JournalEntry.
    /// </summary>
    Task<JournalEntry[]> GetEntriesAsync(GetEntriesQuery<JournalEntry> getEntriesQuery, CancellationToken cancellationToken = default);
    Task<TTransaction[]> GetTransactionsAsync<TTransaction>(GetTransactionsQuery<TTransaction> query, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new();
    /// <summary>
    /// These return an unexecuted IQueryable, so callers can add filters or paging before it runs.
    /// </summary>
    IQueryable<TTransaction> GetTransactionsQueryable<TTransaction>(GetTransactionsQuery<TTransaction> query) where TTransaction : Transaction, new();
    IQueryable<TTransaction> GetTransactionsQueryable<TTransaction>() where TTransaction : Transaction, new();
    Task<TTransaction> GetTransactionAsync<TTransaction>(TransactionId id, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new();
    Task UpdateAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default) where TTransaction : Transaction, new();
    Task DeleteAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default) where TTransaction : Transaction, new();
    Task RevertAsync<TTransaction, TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction, new() where TAccount : Account;
    Task<AccountStatement[]> GetAccountStatementsAsync<TAccount>(GetAccountStatementsQuery query, CancellationToken cancellationToken = default)
        where TAccount : Account;
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
