using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;
using System.Security.Cryptography;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Records an inventory loss as a balanced two-entry posting: the inventory account is credited and
/// the loss account debited for the same amount. IsValid accepts only an IInventoryLossRequest with
/// a non-empty BusinessId and a positive amount, and Validate turns a failure into an exception.
/// SetProps copies the account ids and amount onto this entity. AppendJournalEntries then rebuilds
/// the entry list, giving both entries the same transaction id, timestamp and note.
/// </summary>
public class InventoryLossTransaction : Transaction
{
    #region Properties
    public AccountId InventoryAccountId { get; set; }
    public Account InventoryAccount { get; set; } = null!;

    public AccountId LossAccountId { get; set; }
    public Account LossAccount { get; set; } = null!;

    public Money Money { get; set; } = new Money("USD", 0);
    #endregion

    #region Validation methods
    /// <summary>
    /// Throws a plain Exception whose message is the reason code from IsValid, such as
    /// "NonPositiveMoney".
    /// </summary>
    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        (bool isValid, string reason) = IsValid<TTransaction, TRequest>(request);
        if (!isValid)
            throw new Exception(reason);
    }
    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IInventoryLossRequest r)
            return (false, "NotInventoryLossRequest");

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
    //- Dr inventory.shrinkage + amount

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        // Base properties are set first, before the type check can throw.
        base.SetProps<TTransaction, TRequest>(request);

        if (request is not IInventoryLossRequest r)
            throw new ArgumentException("Request must be a InventoryLossRequest", nameof(request));

        InventoryAccountId = r.InventoryAccountId;
        LossAccountId = r.InventoryLossAccountId;
        Money = r.Money;
    }
    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IInventoryLossRequest r)
            throw new ArgumentException("Request must be a InventoryLossRequest", nameof(request));

        // Clearing first means a repeated call replaces the two entries instead of adding more.
        _journalEntries.Clear();
        // The draw runs from 25000 to 27998 because the upper bound is exclusive. The entry ids
        // therefore span 25001 to 28000, just below the 28001 where consumption ids begin. For
        // example, a draw of 26000 gives 26001 and 26002.
        int journalEntryId = RandomNumberGenerator.GetInt32(25000, 27999);
        Apply(new JournalEntry
        {
            AccountId = InventoryAccountId,
            Money = r.Money,
            Type = JournalEntryType.Credit,
            TransactionId = Id,
            TransactionType = "InventoryLossTransaction",
            Id = JournalEntryId.From(journalEntryId + 1),
            Timestamp = Timestamp,
            Note = request.Note
        });

        // The debit mirrors the credit amount, so the loss account rises by exactly what inventory
        // loses.
        Apply(new JournalEntry
        {
            AccountId = LossAccountId,
            Money = r.Money,
            Type = JournalEntryType.Debit,
            TransactionId = Id,
            TransactionType = "InventoryLossTransaction",
            Id = JournalEntryId.From(journalEntryId + 2),
            Timestamp = Timestamp,
            Note = request.Note
        });
    }

}
