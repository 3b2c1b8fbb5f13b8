/*
 * Records the return of goods from a customer as journal lines. It covers the returned amount, an
 * optional discount, an optional cost moved back to inventory and an optional cash part that is
 * handed over. IsValid checks the amounts against each other and checks that the accounts involved
 * differ. Validate throws a plain Exception with the failure code, and SetProps copies the request
 * onto the entity. AppendJournalEntries clears the list, takes amounts and some account ids from
 * the request, and takes the inventory and cash account ids from the entity, so it relies on
 * SetProps having run first.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

public class ReturnBuyTransaction : Transaction
{
    public AccountId CustomerAccountId { get; set; }

    /// <summary>
    /// Navigation object that SetProps never sets; only the id is copied.
    /// </summary>
    public Account? CustomerAccount { get; set; }


    /// <summary>
    /// Required only when Paid is set, as checked by IsValid.
    /// </summary>
    public AccountId? CashAccountId { get; set; }

    public Account? CashAccount { get; set; }

    public AccountId RevenueAccountId { get; set; }

    public Account? RevenueAccount { get; set; }

    /// <summary>
    /// Required only when Cost is set; the inventory line reads this entity value, not the
    /// request's.
    /// </summary>
    public AccountId? InventoryAccountId { get; set; }
    public Account? InventoryAccount { get; set; }

    public AccountId? GivenDiscountAccountId { get; set; }
    public Account? GivenDiscountAccount { get; set; }

    /// <summary>
    /// Zero USD is only a starting value; SetProps replaces it with the request Amount.
    /// </summary>
    public Money Amount { get; set; } = new Money("USD", 0m);
    public Money? Discount { get; set; }
    public Money? Paid { get; set; }
    public Money? Cost { get; set; }

    /// <summary>
    /// Worked example with Amount 100, Discount 10, Cost 60 and Paid 50. The debits are customer
    /// 100, discount 10 and cash 50, a total of 160. The credits are customer 10, revenue 40,
    /// inventory 60 and customer 50, also 160.
    /// </summary>
    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IReturnBuyTransactionRequest returnBuyTransactionRequest)
            throw new ArgumentException("Request must be a ReturnBuyTransactionRequest", nameof(request));
        // Starts from an empty list so entries from an earlier call are not kept alongside the new
        // ones.
        _journalEntries.Clear();
        // TransactionType here is always the class name; the request's Type is not used.
        Apply(new JournalEntry
        {
            AccountId = CustomerAccountId,
            Money = returnBuyTransactionRequest.Amount,
            Type = JournalEntryType.Debit,
            TransactionId = Id,
            TransactionType = nameof(ReturnBuyTransaction),
            Id = JournalEntryId.Temp(),
            Timestamp = Timestamp,
            Note = request.Note
        });
        // The discount is posted as a customer credit offset by a debit to the given-discount
        // account, both for the same Money.
        if (returnBuyTransactionRequest.Discount != null)
        {
            Apply(new JournalEntry
            {
                AccountId = CustomerAccountId,
                Money = returnBuyTransactionRequest.Discount,
                Type = JournalEntryType.Credit,
                TransactionId = Id,
                TransactionType = nameof(ReturnBuyTransaction),
                Id = JournalEntryId.Temp(),
                Timestamp = Timestamp,
                Note = request.Note
            });
            // Reads the discount account from the request, not from the entity.
            Apply(new JournalEntry
            {
                AccountId = returnBuyTransactionRequest.GivenDiscountAccountId ??
                            throw new ArgumentException("Discount account must be set", nameof(returnBuyTransactionRequest)),
                Money = returnBuyTransactionRequest.Discount,
                Type = JournalEntryType.Debit,
                TransactionId = Id,
                TransactionType = nameof(ReturnBuyTransaction),
                Id = JournalEntryId.Temp(),
                Timestamp = Timestamp,
                Note = request.Note
            });
        }

        // Revenue receives the Amount minus the Cost, or the full Amount when there is no Cost, so
        // revenue and inventory credits together equal the Amount.
        Apply(new JournalEntry
        {
            AccountId = RevenueAccountId,
            Money = returnBuyTransactionRequest.Amount.ToMoney() - (returnBuyTransactionRequest.Cost ?? new Money(returnBuyTransactionRequest.Amount.Currency, 0m)),
            Type = JournalEntryType.Credit,
            TransactionId = Id,
            TransactionType = nameof(ReturnBuyTransaction),
            Id = JournalEntryId.Temp(),
            Timestamp = Timestamp,
            Note = request.Note
        });
        if (returnBuyTransactionRequest.Cost is not null)
        {
            Apply(new JournalEntry
            {
                AccountId = InventoryAccountId ?? throw new ArgumentException("Inventory account must be set", nameof(returnBuyTransactionRequest)),
                Money = returnBuyTransactionRequest.Cost,
                Type = JournalEntryType.Credit,
                TransactionId = Id,
                TransactionType = nameof(ReturnBuyTransaction),
                Id = JournalEntryId.Temp(),
                Timestamp = Timestamp,
                Note = request.Note
            });
        }

        // Without a cash part, the method stops after the revenue and inventory lines.
        if (returnBuyTransactionRequest.Paid is null) return;
        // Cash is debited and the customer credited with the same Paid amount, so this pair keeps
        // the totals balanced.
        Apply(new JournalEntry
        {
            AccountId = CashAccountId ?? throw new ArgumentException("Cash account must be set", nameof(returnBuyTransactionRequest)),
            Money = returnBuyTransactionRequest.Paid,
            Type = JournalEntryType.Debit,
            TransactionId = Id,
            TransactionType = nameof(ReturnBuyTransaction),
            Id = JournalEntryId.Temp(),
            Timestamp = Timestamp,
            Note = request.Note
        });
        Apply(new JournalEntry
        {
            AccountId = CustomerAccountId,
            Money = returnBuyTransactionRequest.Paid,
            Type = JournalEntryType.Credit,
            TransactionId = Id,
            TransactionType = nameof(ReturnBuyTransaction),
            Id = JournalEntryId.Temp(),
            Timestamp = Timestamp,
            Note = request.Note
        });
    }

    /// <summary>
    /// Each optional amount must be positive and no larger than the Amount. Each optional amount
    /// also needs its own account, and that account must differ from the accounts it would clash
    /// with.
    /// </summary>
    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IReturnBuyTransactionRequest returnBuyTransactionRequest)
            return (false, "NotReturnBuyTransactionRequest");

        if (returnBuyTransactionRequest.Amount.Amount <= 0)
            return (false, "NonPositiveAmount");
        if (returnBuyTransactionRequest.Paid != null)
        {
            if (returnBuyTransactionRequest.Paid.Amount <= 0)
                return (false, "NonPositivePaid");
            if (returnBuyTransactionRequest.Paid.Amount > returnBuyTransactionRequest.Amount.Amount)
                return (false, "PaidGreaterThanMoney");
            if (returnBuyTransactionRequest.CashAccountId == null)
                return (false, "PaidWithoutCashAccount");
        }

        if (returnBuyTransactionRequest.Discount != null)
        {
            if (returnBuyTransactionRequest.Discount.Amount <= 0)
                return (false, "NonPositiveDiscount");
            if (returnBuyTransactionRequest.GivenDiscountAccountId == null)
                return (false, "DiscountAmountWithoutAccount");
            if (returnBuyTransactionRequest.GivenDiscountAccountId == returnBuyTransactionRequest.RevenueAccountId)
                return (false, "DiscountAccountSameAsRevenueAccount");
            if (returnBuyTransactionRequest.GivenDiscountAccountId == returnBuyTransactionRequest.CustomerAccountId)
                return (false, "DiscountAccountSameAsCustomerAccount");
            if (returnBuyTransactionRequest.Discount.Amount > returnBuyTransactionRequest.Amount.Amount)
                return (false, "DiscountGreaterThanMoney");
        }

        if (returnBuyTransactionRequest.Cost is not null)
        {
            if (returnBuyTransactionRequest.Cost.Amount <= 0)
                return (false, "NonPositiveCost");
            if (returnBuyTransactionRequest.InventoryAccountId == null)
                return (false, "CostWithoutInventoryAccount");
            if (returnBuyTransactionRequest.InventoryAccountId == returnBuyTransactionRequest.RevenueAccountId)
                return (false, "InventoryAccountSameAsRevenueAccount");
            if (returnBuyTransactionRequest.InventoryAccountId == returnBuyTransactionRequest.CustomerAccountId)
                return (false, "InventoryAccountSameAsCustomerAccount");
            if (returnBuyTransactionRequest.InventoryAccountId == returnBuyTransactionRequest.GivenDiscountAccountId)
                return (false, "InventoryAccountSameAsDiscountAccount");
        }

        // A missing Paid or Discount counts as zero in the Amount's currency for the combined
        // check below.
        var paid = returnBuyTransactionRequest.Paid?.ToMoney() ?? new Money(returnBuyTransactionRequest.Amount.Currency, 0m);
        var discount = returnBuyTransactionRequest.Discount?.ToMoney() ?? new Money(returnBuyTransactionRequest.Amount.Currency, 0m);
        // Compares against the entity's Amount, which SetProps copies, not the request's Amount.
        // With Amount 100, Paid 70 and Discount 40 the sum is 110, so the check fails.
        if (Amount.Amount < paid.Amount + discount.Amount)
            return (false, "PaidPlusDiscountGreaterThanMoney");
        return (true, string.Empty);
    }

    /// <summary>
    /// Throws a base Exception, not InvalidDataException, so callers catching InvalidDataException
    /// will not catch this failure.
    /// </summary>
    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        var (isValid, message) = IsValid<TTransaction, TRequest>(request);
        if (!isValid)
            throw new Exception(message);
    }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not IReturnBuyTransactionRequest returnBuyTransactionRequest)
            throw new ArgumentException("Request must be a ReturnBuyTransactionRequest", nameof(request));
        CustomerAccountId = returnBuyTransactionRequest.CustomerAccountId;
        CashAccountId = returnBuyTransactionRequest.CashAccountId;
        GivenDiscountAccountId = returnBuyTransactionRequest.GivenDiscountAccountId;
        RevenueAccountId = returnBuyTransactionRequest.RevenueAccountId;
        Amount = returnBuyTransactionRequest.Amount;
        // The optional amounts are converted with ToMoney, and each stays null when the request
        // leaves it out.
        Discount = returnBuyTransactionRequest.Discount?.ToMoney();
        Paid = returnBuyTransactionRequest.Paid?.ToMoney();
        Cost = returnBuyTransactionRequest.Cost?.ToMoney();
        InventoryAccountId = returnBuyTransactionRequest.InventoryAccountId;
    }
}
