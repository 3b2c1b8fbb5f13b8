// Stand-in for the transaction numbering that a caller of the library supplies: the next number
// per business, kept in memory.
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Entities;

namespace ProjectLegolas.Stubs;

public class SequentialTransactionNumberGenerator(InMemoryStore store) : ITransactionNumberGenerator
{
    public Task<string> GenerateAsync<TTransaction>(TTransaction transaction, CancellationToken cancellationToken = default)
        where TTransaction : Transaction
    {
        var number = store.LastTransactionNumbers.GetValueOrDefault(transaction.BusinessId) + 1;
        store.LastTransactionNumbers[transaction.BusinessId] = number;
        return Task.FromResult(number.ToString());
    }
}
