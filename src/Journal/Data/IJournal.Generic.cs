/*
 * Declares the older journal contract, bound at the interface level to one transaction type and
 * one journal entry type. Its Obsolete attribute makes any use raise a compiler warning pointing
 * to IJournal. It appends, reads, updates, deletes and reverts transactions and reads their
 * entries, with SaveChangesAsync declared separately.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ProjectLegolas.Journal.Data;

[Obsolete("Use IJournal instead.")]
public interface IJournal<TTransaction, TJournalEntry>
    where TTransaction : Transaction where TJournalEntry : JournalEntry
{
    Task AppendAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    /// <summary>
    /// The TAccount overloads of append, try-append, revert and revert-and-delete take the account
    /// type as a method type parameter, since the interface itself fixes only the transaction and
    /// entry types.
    /// </summary>
    Task AppendAsync<TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account;
    /// <summary>
    /// Returns a success flag and an error string as a tuple, where AppendAsync returns a plain
    /// Task.
    /// </summary>
    Task<(bool success, string error)> TryAppendAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    Task<(bool success, string error)> TryAppendAsync<TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account;
    Task<TJournalEntry[]> GetEntriesAsync(TransactionId transactionId, CancellationToken cancellationToken = default);
    Task<TJournalEntry[]> GetEntriesAsync(GetEntriesQuery<TJournalEntry> getEntriesQuery, CancellationToken cancellationToken = default);
    Task<TTransaction[]> GetTransactionsAsync(GetTransactionsQuery<TTransaction> query, CancellationToken cancellationToken = default);
    IQueryable<TTransaction> GetTransactionsQueryable(GetTransactionsQuery<TTransaction> query);
    IQueryable<TTransaction> GetTransactionsQueryable();
    Task<TTransaction> GetTransactionAsync(TransactionId id, CancellationToken cancellationToken = default);
    Task UpdateAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    Task DeleteAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    Task RevertAndDeleteAsync<TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account;
    Task RevertAsync<TAccount>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TAccount : Account;
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
