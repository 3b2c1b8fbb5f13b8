/*
 * Records money received from a payer into a cash account as double-entry journal lines, with an
 * optional given discount and an optional currency exchange leg. It follows the same steps as the
 * payment entity with every side reversed. IsValid returns a short failure code, Validate throws
 * InvalidDataException on failure, and SetProps copies the request onto the entity.
 * AppendJournalEntries then clears the entry list and posts either same-currency or exchange
 * lines. The payer is credited with Money plus the discount, and the given-discount account is
 * debited with the discount, so the discount makes up the gap between the payer's line and the
 * cash line.
 */
using System.Diagnostics.CodeAnalysis;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

public class ReceiptTransaction : Transaction
{
    public AccountId CashAccountId { get; set; }

    /// <summary>
    /// SetProps sets only CashAccountId, never this object.
    /// </summary>
    public Account? CashAccount { get; set; }


    public AccountId PayerAccountId { get; set; }


    public Account? PayerAccount { get; set; }

    /// <summary>
    /// Zero USD is only a starting value until SetProps copies the request's Money.
    /// </summary>
    public Money Money { get; set; } = new Money("USD", 0m);


    /// <summary>
    /// This is a compile-time nullable annotation only; the rule that a discount needs this id is
    /// enforced by IsValid and by the throws in both append methods.
    /// </summary>
    [NotNullIfNotNull(nameof(Discount))] public AccountId? GivenDiscountAccountId { get; set; }

    public Account? GivenDiscountAccount { get; set; }

    public decimal? Discount { get; set; }

    public AccountId? ExchangeAccountId { get; set; }
    public Account? ExchangeAccount { get; set; }

    public Money? ExchangeRate { get; set; }



    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        var (isValid, message) = IsValid<TTransaction, TRequest>(request);
        if (!isValid) throw new InvalidDataException(message);
    }

    /// <summary>
    /// Stops at the first failing rule. A zero Money passes only when a discount is present, and a
    /// negative Money never passes.
    /// </summary>
    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IReceiptRequest receiptRequest)
            return (false, "NotReceiptRequest");
        if (receiptRequest.BusinessId == Guid.Empty)
            return (false, "EmptyBusinessId");
        if (receiptRequest.Money.Amount < 0)
            return (false, "NonPositiveMoney");
        if (receiptRequest.Money.Amount == 0 && receiptRequest.Discount == null)
            return (false, "ZeroMoney");
        if (receiptRequest.Discount != null && receiptRequest.GivenDiscountAccountId == null)
            return (false, "GivenDiscountWithoutDiscount");

        // Reads the entity's own ExchangeRate and ExchangeAccountId, which SetProps sets, so this
        // check depends on SetProps having already run.
        if (ExchangeRate != null)
        {
            if (ExchangeAccountId == null) return (false, "TargetCurrencyWithoutExchangeAccountId");
        }

        return (true, string.Empty);
    }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not IReceiptRequest receiptRequest)
            throw new ArgumentException("Request must be a ReceiptRequest", nameof(request));
        CashAccountId = receiptRequest.CashAccountId;
        PayerAccountId = receiptRequest.PayerAccountId;
        GivenDiscountAccountId = receiptRequest.GivenDiscountAccountId;
        Discount = receiptRequest.Discount;
        Money = receiptRequest.Money;
        ExchangeAccountId = receiptRequest.ExchangeAccountId;
        // Stores the rate as a Money via ToMoney, or null when no exchange is requested.
        ExchangeRate = receiptRequest.ExchangeRate?.ToMoney();
    }

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IReceiptRequest receiptRequest)
            throw new ArgumentException("Request must be a ReceiptRequest", nameof(request));
        // Clears earlier entries so a repeated call does not keep stale lines.
        _journalEntries.Clear();
        // if same currency
        if (receiptRequest.ExchangeRate == null)
        {
            AppendJournalEntriesWithoutExchange(receiptRequest);
        }
        else
        {
            AppendJournalEntriesWithExchange(receiptRequest);
        }
    }

    protected virtual void AppendJournalEntriesWithoutExchange<TRequest>(TRequest request)
        where TRequest : IReceiptRequest
    {
        // The trimmed request Type, or the class name when Type is blank, is stamped on every
        // line.
        var type = string.IsNullOrWhiteSpace(request.Type) ? "ReceiptTransaction" : request.Type.Trim();
        // Omits the cash debit when the receipt is settled by discount alone.
        if (request.Money.Amount > 0)
            Apply(new JournalEntry
            {
                AccountId = CashAccountId,
                Id = JournalEntryId.Temp(),
                Money = request.Money,
                TransactionId = Id,
                TransactionType = type,
                Type = JournalEntryType.Debit,
                Note = request.Note,
                Timestamp = Timestamp
            });
        // With Money 200 and Discount 20 the lines are cash debit 200, payer credit 220 and
        // given-discount debit 20, so each side totals 220.
        Apply(new JournalEntry
        {
            AccountId = PayerAccountId,
            Id = JournalEntryId.Temp(),
            Money = Money + (Discount != null
                ? new Money(Money.Currency.Value, Discount.Value)
                : new Money(Money.Currency.Value, 0m)),
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Credit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        if (Discount != null)
        {
            // Repeats the validation rule so that posting without validation still throws rather
            // than writing a discount line with no account.
            if (!GivenDiscountAccountId.HasValue)
                throw new InvalidDataException("GivenDiscountAccountId cannot be null if Discount is set");
            Apply(new JournalEntry
            {
                AccountId = GivenDiscountAccountId.Value,
                Id = JournalEntryId.Temp(),
                Money = new Money(request.Money.Currency, Discount.Value),
                TransactionId = Id,
                TransactionType = type,
                Type = JournalEntryType.Debit,
                Note = request.Note,
                Timestamp = Timestamp
            });
        }
    }

    /// <summary>
    /// Posts a payer credit for Money plus the discount, an exchange-account debit for the request
    /// Money, an exchange-account credit and a cash debit both for the exchanged amount, and then
    /// the optional discount debit.
    /// </summary>
    protected virtual void AppendJournalEntriesWithExchange<TRequest>(TRequest request) where TRequest : IReceiptRequest
    {
        // exchange Currency Amount
        var amount = request.Money.ToMoney();
        var rate = request.ExchangeRate?.ToMoney();
        // Guard only; AppendJournalEntries chooses this path only when the request's rate is
        // non-null.
        if (rate == null) throw new InvalidDataException("ExchangeRate cannot be null");
        // The exchanged amount is shared by the exchange-account credit and the cash debit.
        var exchangedMoney = amount.Exchange(rate);
        var type = string.IsNullOrWhiteSpace(request.Type) ? "ReceiptTransaction" : request.Type.Trim();
        Apply(new JournalEntry
        {
            AccountId = PayerAccountId,
            Id = JournalEntryId.Temp(),
            Money = Money + (Discount != null
                ? new Money(Money.Currency.Value, Discount.Value)
                : new Money(Money.Currency.Value, 0m)),
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Credit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        Apply(new JournalEntry
        {
            AccountId = ExchangeAccountId ?? throw new InvalidDataException("ExchangeAccountId cannot be null"),
            Id = JournalEntryId.Temp(),
            Money = request.Money,
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Debit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        Apply(new JournalEntry
        {
            AccountId = ExchangeAccountId ?? throw new InvalidDataException("ExchangeAccountId cannot be null"),
            Id = JournalEntryId.Temp(),
            Money = exchangedMoney,
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Credit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        // This cash line is written even for a zero amount, unlike the same-currency path.
        Apply(new JournalEntry
        {
            AccountId = CashAccountId,
            Id = JournalEntryId.Temp(),
            Money = exchangedMoney,
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Debit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        if (Discount != null)
        {
            if (GivenDiscountAccountId == null)
                throw new InvalidDataException("GivenDiscountAccountId cannot be null if Discount is set");
            Apply(new JournalEntry
            {
                AccountId = GivenDiscountAccountId.Value,
                Id = JournalEntryId.Temp(),
                Money = new Money(request.Money.Currency, Discount.Value),
                TransactionId = Id,
                TransactionType = type,
                Type = JournalEntryType.Debit,
                Note = request.Note,
                Timestamp = Timestamp
            });
        }
    }
}
