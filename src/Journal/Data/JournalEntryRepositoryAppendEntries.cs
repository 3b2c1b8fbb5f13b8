using System.Collections;
using ProjectLegolas.Journal.Entities;

namespace ProjectLegolas.Journal.Data;

/// <summary>
/// The entries that the generic journal hands to IJournalEntryRepository.AddAsync in one call.
/// </summary>
public class JournalEntryRepositoryAppendEntries<TJournalEntry>(TJournalEntry[] entries) : IEnumerable<TJournalEntry>
    where TJournalEntry : JournalEntry
{
    public IEnumerator<TJournalEntry> GetEnumerator() => ((IEnumerable<TJournalEntry>)entries).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
