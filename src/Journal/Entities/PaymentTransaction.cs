/*
 * Records a payment from a cash account to a payee as double-entry journal lines, with an optional
 * received discount and an optional currency exchange leg. IsValid checks the request and returns
 * a short failure code, and Validate turns any failure into an InvalidDataException. SetProps
 * copies the request values onto the entity. AppendJournalEntries clears the entry list and
 * chooses the same-currency or exchange path depending on whether the request carries an
 * ExchangeRate. Both paths debit the payee with Money plus the discount and credit the discount
 * account with the discount, so the payee line covers more than the cash side whenever a discount
 * is given.
 */
using System.Diagnostics.CodeAnalysis;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

public class PaymentTransaction : Transaction
{
    public AccountId CashAccountId { get; set; }

    /// <summary>
    /// SetProps sets only CashAccountId, never this object, so it may be null even when the id is
    /// set.
    /// </summary>
    public Account? CashAccount { get; set; }


    public AccountId PayeeAccountId { get; set; }


    public Account? PayeeAccount { get; set; }

    /// <summary>
    /// Zero USD is only a starting value; SetProps replaces it with the request's Money.
    /// </summary>
    public Money Money { get; set; } = new Money("USD", 0m);


    public AccountId? ReceivedDiscountAccountId { get; set; }

    public Account? ReceivedDiscountAccount { get; set; }

    /// <summary>
    /// Plain number taken to be in Money's currency; the discount lines wrap it in a Money with
    /// that currency.
    /// </summary>
    public decimal? Discount { get; set; }

    public AccountId? ExchangeAccountId { get; set; }
    public Account? ExchangeAccount { get; set; }

    /// <summary>
    /// IsValid treats a non-null value here as the exchange case, but AppendJournalEntries chooses
    /// its path from the request's ExchangeRate instead.
    /// </summary>
    public Money? ExchangeRate { get; set; }

    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        // Turns a failed IsValid result into an exception, so an invalid request stops before any
        // journal line is written.
        var (isValid, message) = IsValid<TTransaction, TRequest>(request);
        if (!isValid) throw new InvalidDataException(message);
    }

    /// <summary>
    /// Returns the first rule that fails. A Money of zero is accepted only with a discount: Money 0
    /// with Discount 5 passes and later yields only a payee line and a discount line.
    /// </summary>
    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IPaymentRequest paymentRequest)
            return (false, "NotPaymentRequest");
        if (paymentRequest.BusinessId == Guid.Empty)
            return (false, "EmptyBusinessId");
        if (paymentRequest.Money.Amount < 0)
            return (false, "NonPositiveMoney");
        if (paymentRequest.Money.Amount == 0 && paymentRequest.Discount == null)
            return (false, "ZeroMoney");
        if (paymentRequest.Discount != null && paymentRequest.ReceivedDiscountAccountId == null)
            return (false, "DiscountWithoutGivenDiscountId");

        // Reads the entity's ExchangeRate and ExchangeAccountId, not the request's, so this check
        // only takes effect once SetProps has filled them.
        if (ExchangeRate != null)
        {
            if (ExchangeAccountId == null) return (false, "TargetCurrencyWithoutExchangeAccountId");
        }

        return (true, string.Empty);
    }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not IPaymentRequest paymentRequest)
            throw new ArgumentException("Request must be a PaymentRequest", nameof(request));
        CashAccountId = paymentRequest.CashAccountId;
        PayeeAccountId = paymentRequest.PayeeAccountId;
        ReceivedDiscountAccountId = paymentRequest.ReceivedDiscountAccountId;
        Discount = paymentRequest.Discount;
        Money = paymentRequest.Money;
        ExchangeAccountId = paymentRequest.ExchangeAccountId;
        // Converts the request rate with ToMoney, or leaves it null for the same-currency case.
        ExchangeRate = paymentRequest.ExchangeRate?.ToMoney();
    }

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IPaymentRequest paymentRequest)
            throw new ArgumentException("Request must be a PaymentRequest", nameof(request));
        // Starts from an empty list so entries from an earlier call are not kept alongside the new
        // ones.
        _journalEntries.Clear();
        // if same currency
        if (paymentRequest.ExchangeRate == null)
        {
            AppendJournalEntriesWithoutExchange(paymentRequest);
        }
        else
        {
            AppendJournalEntriesWithExchange(paymentRequest);
        }
    }

    protected virtual void AppendJournalEntriesWithoutExchange<TRequest>(TRequest request)
        where TRequest : IPaymentRequest
    {
        // The trimmed request Type, or the class name when Type is missing or blank, becomes the
        // TransactionType on every line.
        var type = string.IsNullOrWhiteSpace(request.Type) ? "PaymentTransaction" : request.Type.Trim();
        // Leaves out the cash line when only a discount is settled; IsValid has already rejected
        // negative amounts.
        if (request.Money.Amount > 0)
            Apply(new JournalEntry
            {
                AccountId = CashAccountId,
                Id = JournalEntryId.Temp(),
                Money = request.Money,
                TransactionId = Id,
                TransactionType = type,
                Type = JournalEntryType.Credit,
                Note = request.Note,
                Timestamp = Timestamp
            });
        // The payee debit is Money plus the discount. With Money 100 and Discount 5 the lines are
        // cash credit 100, payee debit 105 and discount credit 5, so debits and credits both total
        // 105.
        Apply(new JournalEntry
        {
            AccountId = PayeeAccountId,
            Id = JournalEntryId.Temp(),
            Money = Money + (Discount != null
                ? new Money(Money.Currency.Value, Discount.Value)
                : new Money(Money.Currency.Value, 0m)),
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Debit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        if (Discount != null)
        {
            // Repeats the IsValid rule so that a call which skipped validation throws instead of
            // posting a discount with no account.
            if (!ReceivedDiscountAccountId.HasValue)
                throw new InvalidDataException("ReceivedDiscountAccountId cannot be null if Discount is set");
            Apply(new JournalEntry
            {
                AccountId = ReceivedDiscountAccountId.Value,
                Id = JournalEntryId.Temp(),
                Money = new Money(request.Money.Currency, Discount.Value),
                TransactionId = Id,
                TransactionType = type,
                Type = JournalEntryType.Credit,
                Note = request.Note,
                Timestamp = Timestamp
            });
        }
    }

    /// <summary>
    /// Posts four or five lines: a payee debit for Money plus the discount, an exchange-account
    /// credit for the request Money, an exchange-account debit and a cash credit both for the
    /// exchanged amount, and the optional discount credit.
    /// </summary>
    protected virtual void AppendJournalEntriesWithExchange<TRequest>(TRequest request) where TRequest : IPaymentRequest
    {
        // exchange Currency Amount
        var amount = request.Money.ToMoney();
        var rate = request.ExchangeRate?.ToMoney();
        // Kept as a guard, even though AppendJournalEntries only takes this path when the request
        // rate is non-null.
        if (rate == null) throw new InvalidDataException("ExchangeRate cannot be null");
        // This single exchanged figure is used for both the exchange-account debit and the cash
        // credit.
        var exchangedMoney = amount.Exchange(rate);
        var type = string.IsNullOrWhiteSpace(request.Type) ? "PaymentTransaction" : request.Type.Trim();
        Apply(new JournalEntry
        {
            AccountId = PayeeAccountId,
            Id = JournalEntryId.Temp(),
            Money = Money + (Discount != null
                ? new Money(Money.Currency.Value, Discount.Value)
                : new Money(Money.Currency.Value, 0m)),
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
            Money = request.Money,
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
            Money = exchangedMoney,
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Debit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        // Unlike the same-currency path, the cash line here is posted even when the amount is
        // zero.
        Apply(new JournalEntry
        {
            AccountId = CashAccountId,
            Id = JournalEntryId.Temp(),
            Money = exchangedMoney,
            TransactionId = Id,
            TransactionType = type,
            Type = JournalEntryType.Credit,
            Note = request.Note,
            Timestamp = Timestamp
        });
        if (Discount != null)
        {
            if (ReceivedDiscountAccountId == null)
                throw new InvalidDataException("ReceivedDiscountAccountId cannot be null if Discount is set");
            Apply(new JournalEntry
            {
                AccountId = ReceivedDiscountAccountId.Value,
                Id = JournalEntryId.Temp(),
                Money = new Money(request.Money.Currency, Discount.Value),
                TransactionId = Id,
                TransactionType = type,
                Type = JournalEntryType.Credit,
                Note = request.Note,
                Timestamp = Timestamp
            });
        }
    }
}
