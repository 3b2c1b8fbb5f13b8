/*
 * Declares one async method that produces a string transaction number for a transaction of any
 * Transaction subtype.
 */
using ProjectLegolas.Journal.Entities;
using System.Threading;
using System.Threading.Tasks;

namespace ProjectLegolas.Journal.Data;

public interface ITransactionNumberGenerator
{
    Task<string> GenerateAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction;
}
