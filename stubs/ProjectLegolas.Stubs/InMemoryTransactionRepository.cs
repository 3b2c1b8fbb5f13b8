// Stand-in for the transaction storage that a caller of the library supplies, kept in memory.
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;

namespace ProjectLegolas.Stubs;

public class InMemoryTransactionRepository<TTransaction>(InMemoryStore store) : ITransactionRepository<TTransaction>
    where TTransaction : Transaction
{
    public Task AddAsync(TTransaction transaction, CancellationToken cancellationToken = default)
    {
        store.Transactions.Add(transaction);
        store.Changed();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The stored transaction, with its entries.
    /// </summary>
    public Task<TTransaction> FindAsync(TransactionId id, CancellationToken cancellationToken = default) =>
        Task.FromResult(GetQueryable().FirstOrDefault(x => x.Id == id)!);

    /// <summary>
    /// Filtered by the query, oldest first, and paged by its Offset and Limit.
    /// </summary>
    public Task<TTransaction[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
        where TQuery : IGetTransactionsQuery<TTransaction>
    {
        var sorted = GetQueryable(query).OrderBy(x => x.Id.Value);
        var paged = query is GetTransactionsQuery<TTransaction> paging
            ? sorted.Skip(paging.Skip).Take(paging.Take)
            : sorted;
        return Task.FromResult(paged.ToArray());
    }

    public IQueryable<TTransaction> GetQueryable() => store.Transactions.OfType<TTransaction>().AsQueryable();

    public IQueryable<TTransaction> GetQueryable<TQuery>(TQuery query) where TQuery : IGetTransactionsQuery<TTransaction> =>
        query.GetFiltered(GetQueryable());

    public Task UpdateAsync(TTransaction transaction, CancellationToken cancellationToken = default)
    {
        store.Replace(store.Transactions, x => x.Id == transaction.Id, transaction, $"Transaction {transaction.Id}");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Removes the transaction with its journal entries, as a database removes a transaction's lines with it.
    /// </summary>
    public Task DeleteAsync(TTransaction transaction, CancellationToken cancellationToken = default)
    {
        store.Changed(store.Transactions.RemoveAll(x => x.Id == transaction.Id));
        store.Changed(store.JournalEntries.RemoveAll(x => x.TransactionId == transaction.Id));
        return Task.CompletedTask;
    }

    public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult(store.TakeChanges());
}
