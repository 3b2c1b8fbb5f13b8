/*
 * Turns a manual transaction request into journal entries. SetProps fills the identifier,
 * business, timestamp, note and number. AppendJournalEntries then rebuilds the entry list with one
 * entry per requested line. It reads Id and Timestamp from this instance, so it relies on those
 * being set beforehand.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
namespace ProjectLegolas.Journal.Entities;

public class ManualTransaction : Transaction
{
    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IManualTransactionRequest typedRequest)
        {
            throw new ArgumentException("Request must be a TransactionRequest", nameof(request));
        }
        // Starting from an empty list drops entries left from any earlier call instead of adding
        // to them.
        _journalEntries.Clear();
        // A null, empty or whitespace Type falls back to "ManualTransaction"; otherwise it is
        // trimmed, so " Sale " becomes "Sale".
        var type = string.IsNullOrWhiteSpace(request.Type) ? "ManualTransaction" : request.Type.Trim();
        foreach (var entry in typedRequest.Entries)
        {
            Apply(new JournalEntry
            {
                AccountId = entry.AccountId,
                Money = entry.Money,
                TransactionId = Id,
                TransactionType = type,
                Type = entry.Type,
                Note = entry.Note,
                Timestamp = Timestamp,
                ProfitCenterId = entry.ProfitCenterId
            });
        }
    }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        // Only an empty Ulid gets replaced, so an Id that is already set is kept.
        if (this.Id.Value == Ulid.Empty)
        {
            this.Id = TransactionId.From(Ulid.NewUlid());
        }
        this.BusinessId = request.BusinessId;
        // Without a request timestamp, the time encoded in the Ulid is used; for a fresh Id that
        // is the moment NewUlid ran.
        this.Timestamp = request.Timestamp ?? Id.Value.Time;
        this.Note = request.Note;
        this.Number = request.Number ?? string.Empty;
    }
}
