/*
 * Records inventory used up as a balanced two-entry posting: the inventory account is credited and
 * the consuming account debited for the same amount. IsValid accepts only an
 * IInventoryConsumeRequest with a non-empty BusinessId and a positive amount, and Validate turns a
 * failure into an exception. SetProps copies the account ids and amount onto this entity.
 * AppendJournalEntries then rebuilds the entry list, giving both entries the same transaction id,
 * timestamp and note.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;
using System.Security.Cryptography;

namespace ProjectLegolas.Journal.Entities;

public class InventoryConsumeTransaction : Transaction
{
    #region Properties
    public AccountId InventoryAccountId { get; set; }
    public Account InventoryAccount { get; set; } = null!;

    public AccountId ConsumeAccountId { get; set; }
    public Account ConsumeAccount { get; set; } = null!;

    public Money Money { get; set; } = new Money("USD", 0);
    #endregion

    #region Validation methods
    /// <summary>
    /// Throws a plain Exception whose message is the reason code from IsValid, such as
    /// "EmptyBusinessId".
    /// </summary>
    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        (bool isValid, string reason) = IsValid<TTransaction, TRequest>(request);
        if (!isValid)
            throw new Exception(reason);
    }
    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IInventoryConsumeRequest r)
            return (false, "NotInventoryConsumeRequest");

        if (r.BusinessId == Guid.Empty)
            return (false, "EmptyBusinessId");

        // Zero counts as invalid too, so the default zero amount never passes.
        if (r.Money.Amount <= 0)
            return (false, "NonPositiveMoney");

        return (true, string.Empty);
    }
    #endregion

    // Journal Entries
    //- Cr inventory + amount
    //- Dr consume.cost(COGS) + amount
    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        // Base properties are set first, before the type check can throw.
        base.SetProps<TTransaction, TRequest>(request);

        if (request is not IInventoryConsumeRequest r)
            throw new ArgumentException("Request must be a InventoryConsumeRequest", nameof(request));

        InventoryAccountId = r.InventoryAccountId;
        ConsumeAccountId = r.InventoryConsumeAccountId;
        Money = r.Money;
    }
    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IInventoryConsumeRequest r)
            throw new ArgumentException("Request must be a InventoryConsumeRequest", nameof(request));

        // Clearing first means a repeated call replaces the two entries instead of adding more.
        _journalEntries.Clear();
        // The upper bound of GetInt32 is exclusive, so the draw is 28000 to 29998, and the entry
        // ids fall between 28001 and 30000. For example, a draw of 28500 gives 28501 to the credit
        // and 28502 to the debit.
        int journalEntryId = RandomNumberGenerator.GetInt32(28000, 29999);
        // Both entries take the amount straight from the request, which is the same value SetProps
        // stored in Money.
        Apply(new JournalEntry
        {
            AccountId = InventoryAccountId,
            Money = r.Money,
            Type = JournalEntryType.Credit,
            TransactionId = Id,
            TransactionType = "InventoryConsumeTransaction",
            Id = JournalEntryId.From(journalEntryId + 1),
            Timestamp = Timestamp,
            Note = request.Note
        });

        Apply(new JournalEntry
        {
            AccountId = ConsumeAccountId,
            Money = r.Money,
            Type = JournalEntryType.Debit,
            TransactionId = Id,
            TransactionType = "InventoryConsumeTransaction",
            Id = JournalEntryId.From(journalEntryId + 2),
            Timestamp = Timestamp,
            Note = request.Note
        });
    }

}
