/*
 * Declares storage for one Transaction subtype: add, find by id, update, delete and a separate
 * SaveChangesAsync. Reads are driven by an IGetTransactionsQuery and come back either as an array
 * or as an IQueryable.
 */
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ProjectLegolas.Journal.Data;

public interface ITransactionRepository<TTransaction> where TTransaction : Transaction
{
    Task AddAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    Task<TTransaction> FindAsync(TransactionId id, CancellationToken cancellationToken = default);
    /// <summary>
    /// The query is passed as a TQuery type parameter constrained to IGetTransactionsQuery, whose
    /// contract includes GetFiltered for applying its filters to a queryable.
    /// </summary>
    Task<TTransaction[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
         where TQuery : IGetTransactionsQuery<TTransaction>;
    IQueryable<TTransaction> GetQueryable();
    IQueryable<TTransaction> GetQueryable<TQuery>(TQuery query) where TQuery : IGetTransactionsQuery<TTransaction>;
    Task UpdateAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    Task DeleteAsync(TTransaction transaction, CancellationToken cancellationToken = default);
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
