using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Base of every transaction. A transaction is built from its request by Create, which copies the
/// request's values, validates them and then posts the journal entries.
/// </summary>
public abstract class Transaction
{
    protected List<JournalEntry> _journalEntries = [];

    public TransactionId Id { get; set; } = TransactionId.Empty;
    public Guid BusinessId { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public string? Note { get; set; }
    public string Number { get; set; } = string.Empty;
    public ProfitCenterId? ProfitCenterId { get; set; }
    public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.UtcNow;
    public IReadOnlyList<JournalEntry> JournalEntries => _journalEntries.AsReadOnly();

    /// <summary>
    /// SetProps runs first, because several IsValid overrides read the properties it copies.
    /// </summary>
    public static TTransaction Create<TTransaction, TRequest>(TRequest request)
        where TTransaction : Transaction, new()
        where TRequest : ITransactionRequest<TTransaction>
    {
        var transaction = new TTransaction();
        transaction.SetProps<TTransaction, TRequest>(request);
        transaction.Validate<TTransaction, TRequest>(request);
        transaction.AppendJournalEntries<TTransaction, TRequest>(request);
        return transaction;
    }

    /// <summary>
    /// Holds when the entries balance in each currency: the entry type is the amount's sign.
    /// </summary>
    public bool IsValid()
    {
        return _journalEntries
            .GroupBy(x => x.Money.Currency)
            .All(g => g.Sum(x => (int)x.Type * x.Money.Amount.Value) == 0m);
    }

    protected void Apply(JournalEntry journalEntry)
    {
        _journalEntries.Add(journalEntry);
    }

    /// <summary>
    /// Posts one entry stamped with this transaction's id, type name, time and note.
    /// </summary>
    protected void Apply(AccountId accountId, Money money, JournalEntryType type)
    {
        Apply(new JournalEntry
        {
            AccountId = accountId,
            Money = money,
            Type = type,
            TransactionId = Id,
            TransactionType = GetType().Name,
            Timestamp = Timestamp,
            Note = Note
        });
    }

    /// <summary>
    /// The rules shared by the trade transactions: a positive amount, and an optional paid amount
    /// and discount that are positive, have their account and do not exceed the amount, alone or
    /// together.
    /// </summary>
    protected static (bool isValid, string message) IsValidSettlement(Money amount, Money? paid, AccountId? cashAccountId,
        Money? discount, AccountId? discountAccountId)
    {
        if (amount.Amount <= 0)
            return (false, "NonPositiveAmount");
        if (paid != null)
        {
            if (paid.Amount <= 0)
                return (false, "NonPositivePaid");
            if (paid.Amount > amount.Amount)
                return (false, "PaidGreaterThanMoney");
            if (cashAccountId == null)
                return (false, "PaidWithoutCashAccount");
        }
        if (discount != null)
        {
            if (discount.Amount <= 0)
                return (false, "NonPositiveDiscount");
            if (discountAccountId == null)
                return (false, "DiscountAmountWithoutAccount");
            if (discount.Amount > amount.Amount)
                return (false, "DiscountGreaterThanMoney");
        }
        if ((paid?.Amount.Value ?? 0m) + (discount?.Amount.Value ?? 0m) > amount.Amount.Value)
            return (false, "PaidPlusDiscountGreaterThanMoney");
        return (true, string.Empty);
    }

    protected virtual void SetProps<TTransaction, TRequest>(TRequest request)
        where TTransaction : Transaction
        where TRequest : ITransactionRequest<TTransaction>
    {
        Id = request.Id ?? TransactionId.From(Ulid.NewUlid());
        BusinessId = request.BusinessId;
        Timestamp = request.Timestamp ?? Id.Value.Time;
        Note = request.Note;
        Number = request.Number ?? string.Empty;
        ProfitCenterId = request.ProfitCenterId;
    }

    protected virtual void Validate<TTransaction, TRequest>(TRequest request)
        where TTransaction : Transaction
        where TRequest : ITransactionRequest<TTransaction>
    {
        var (isValid, message) = IsValid<TTransaction, TRequest>(request);
        if (!isValid) throw new InvalidDataException(message);
    }

    protected virtual (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
        where TTransaction : Transaction
        where TRequest : ITransactionRequest<TTransaction>
    {
        return (true, string.Empty);
    }

    protected virtual void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
        where TTransaction : Transaction
        where TRequest : ITransactionRequest<TTransaction>
    {
    }
}
