/*
 * Builds a sale return. SetProps reads the accounts and amounts from an
 * IReturnSaleTransactionRequest. IsValid checks that the discount and inventory accounts differ
 * from the revenue and customer accounts, then applies the shared settlement rules.
 * AppendJournalEntries splits the amount between revenue and inventory by the cost.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Records a sale return, the mirror of ReturnBuyTransaction: revenue is debited the amount less
/// the cost and inventory the cost, the customer is credited the amount; a discount moves from the
/// received-discount account to the customer, and a paid amount from cash to the customer.
/// </summary>
public class ReturnSaleTransaction : Transaction
{
    public AccountId CustomerAccountId { get; set; }
    public AccountId RevenueAccountId { get; set; }
    public AccountId? ReceivedDiscountAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? InventoryAccountId { get; set; }

    /// <summary>
    /// A placeholder until SetProps copies the request's amount.
    /// </summary>
    public Money Amount { get; set; } = new Money("USD", 0m);
    public Money? Discount { get; set; }
    public Money? Paid { get; set; }
    public Money? Cost { get; set; }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not IReturnSaleTransactionRequest returnSaleRequest)
            throw new ArgumentException("Request must be a ReturnSaleTransactionRequest", nameof(request));
        CustomerAccountId = returnSaleRequest.CustomerAccountId;
        RevenueAccountId = returnSaleRequest.RevenueAccountId;
        ReceivedDiscountAccountId = returnSaleRequest.ReceivedDiscountAccountId;
        CashAccountId = returnSaleRequest.CashAccountId;
        InventoryAccountId = returnSaleRequest.InventoryAccountId;
        Amount = returnSaleRequest.Amount;
        Discount = returnSaleRequest.Discount?.ToMoney();
        Paid = returnSaleRequest.Paid?.ToMoney();
        Cost = returnSaleRequest.Cost?.ToMoney();
    }

    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IReturnSaleTransactionRequest)
            return (false, "NotReturnSaleTransactionRequest");
        // These comparisons run only when both the discount and its account are set. A discount
        // with no account is left for IsValidSettlement to reject.
        if (Discount != null && ReceivedDiscountAccountId != null)
        {
            if (ReceivedDiscountAccountId == RevenueAccountId)
                return (false, "DiscountAccountSameAsRevenueAccount");
            if (ReceivedDiscountAccountId == CustomerAccountId)
                return (false, "DiscountAccountSameAsCustomerAccount");
        }
        // A cost needs a positive amount and an inventory account that is not also the revenue,
        // customer or discount account.
        if (Cost != null)
        {
            if (Cost.Amount <= 0)
                return (false, "NonPositiveCost");
            if (InventoryAccountId == null)
                return (false, "CostWithoutInventoryAccount");
            if (InventoryAccountId == RevenueAccountId)
                return (false, "InventoryAccountSameAsRevenueAccount");
            if (InventoryAccountId == CustomerAccountId)
                return (false, "InventoryAccountSameAsCustomerAccount");
            // When no discount account is set, this comparison is false and the check passes.
            if (InventoryAccountId == ReceivedDiscountAccountId)
                return (false, "InventoryAccountSameAsDiscountAccount");
        }

        // The settlement rules run last, so a cost problem is reported before a settlement
        // problem.
        return IsValidSettlement(Amount, Paid, CashAccountId, Discount, ReceivedDiscountAccountId);
    }

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        _journalEntries.Clear();
        Apply(CustomerAccountId, Amount, JournalEntryType.Credit);
        if (Discount != null)
        {
            Apply(CustomerAccountId, Discount, JournalEntryType.Debit);
            Apply(ReceivedDiscountAccountId!.Value, Discount, JournalEntryType.Credit);
        }
        // Example with amount 300 and cost 180: revenue D120, inventory D180 and customer C300, so
        // the entries balance. Without a cost, revenue is debited the full 300, less a zero in
        // Amount's currency.
        Apply(RevenueAccountId, Amount - (Cost ?? new Money(Amount.Currency.Value, 0m)), JournalEntryType.Debit);
        if (Cost != null)
        {
            // Validation guarantees an inventory account whenever Cost is set.
            Apply(InventoryAccountId!.Value, Cost, JournalEntryType.Debit);
        }
        if (Paid != null)
        {
            // A paid amount posts customer D and cash C for the same value.
            Apply(CustomerAccountId, Paid, JournalEntryType.Debit);
            Apply(CashAccountId!.Value, Paid, JournalEntryType.Credit);
        }
    }
}
