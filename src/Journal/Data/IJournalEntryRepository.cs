/*
 * Declares storage for journal entries of a given JournalEntry subtype: bulk adding, reading by
 * query or by transaction id, batch reads grouped per transaction, and per-type sums for one
 * account and currency. The sum methods come in before and after pairs, bounded either by an entry
 * id or by a timestamp. They return a dictionary from JournalEntryType to Amount.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ProjectLegolas.Journal.Data;

public interface IJournalEntryRepository<TEntry> where TEntry : JournalEntry
{
    IQueryable<TEntry> GetQueryable();
    Task AddAsync(IEnumerable<TEntry> entries, CancellationToken cancellationToken = default);
    Task<TEntry[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : GetEntriesQuery<TEntry>;
    Task<TEntry[]> GetAsync(TransactionId transactionId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Keys results by TransactionId, so each transaction's entries come back as one array.
    /// </summary>
    Task<Dictionary<TransactionId, TEntry[]>> GetAsync(IEnumerable<TransactionId> transactionIds, CancellationToken cancellationToken = default);
    Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeBeforeAsync(AccountId accountId, Currency currency, JournalEntryId idLt, CancellationToken ct = default);
    Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeAfterAsync(AccountId accountId, Currency currency, JournalEntryId idGt, CancellationToken ct = default);
    Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeBeforeAsync(AccountId accountId, Currency currency, DateTimeOffset timestamp, CancellationToken ct = default);
    Task<Dictionary<JournalEntryType, Amount>> GetSumByTypeAfterAsync(AccountId accountId, Currency currency, DateTimeOffset timestamp, CancellationToken ct = default);
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
