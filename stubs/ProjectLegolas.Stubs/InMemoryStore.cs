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
    /// How many changes were made since the last call.
    /// </summary>
    public int TakeChanges()
    {
        var changes = _changes;
        _changes = 0;
        return changes;
    }
}
