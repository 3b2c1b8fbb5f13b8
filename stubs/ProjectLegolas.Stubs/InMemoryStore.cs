// Stand-in for the storage that a caller of the library supplies: the data that the in-memory
// repositories share, as one database would hold it.
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Stubs;

public class InMemoryStore
{
    public List<Account> Accounts { get; } = [];
    public List<JournalEntry> JournalEntries { get; } = [];
    public List<Transaction> Transactions { get; } = [];
    public List<ProfitCenter> ProfitCenters { get; } = [];
    public Dictionary<Guid, int> LastTransactionNumbers { get; } = [];
    public long LastJournalEntryId { get; set; }
    private int _changes;

    public void Changed(int count = 1) => _changes += count;

    /// <summary>
    /// Updates one stored row: the item takes the place of the one that matches.
    /// </summary>
    public void Replace<T>(List<T> items, Predicate<T> match, T item, string description)
    {
        var index = items.FindIndex(match);
        if (index < 0)
            throw new InvalidOperationException($"{description} is not stored");
        items[index] = item;
        Changed();
    }

    /// <summary>
    /// How many changes were made since the last call.
    /// </summary>
    public int TakeChanges()
    {
        var changes = _changes;
        _changes = 0;
        return changes;
    }
}
