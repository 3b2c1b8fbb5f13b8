/*
 * Builds a sale. SetProps reads the accounts and amounts from an ISaleTransactionRequest. IsValid
 * checks the cost's accounts, then applies the shared settlement rules with the given-discount
 * account. AppendJournalEntries posts two entries for the sale plus a pair each for the discount,
 * the cost and the paid amount when they are set.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Records a sale. The customer is debited and revenue credited the amount; a discount moves from
/// the customer to the given-discount account, a cost from inventory to COGS, and a paid amount
/// from the customer to cash.
/// </summary>
public class SaleTransaction : Transaction
{
    public AccountId CustomerAccountId { get; set; }
    public AccountId RevenueAccountId { get; set; }
    public AccountId? GivenDiscountAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? InventoryAccountId { get; set; }
    public AccountId? COGSAccountId { get; set; }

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
        if (request is not ISaleTransactionRequest saleRequest)
            throw new ArgumentException("Request must be a SaleTransactionRequest", nameof(request));
        CustomerAccountId = saleRequest.CustomerAccountId;
        RevenueAccountId = saleRequest.RevenueAccountId;
        GivenDiscountAccountId = saleRequest.GivenDiscountAccountId;
        CashAccountId = saleRequest.CashAccountId;
        InventoryAccountId = saleRequest.InventoryAccountId;
        COGSAccountId = saleRequest.COGSAccountId;
        Amount = saleRequest.Amount;
        Discount = saleRequest.Discount?.ToMoney();
        Paid = saleRequest.Paid?.ToMoney();
        Cost = saleRequest.Cost?.ToMoney();
    }

    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not ISaleTransactionRequest)
            return (false, "NotSaleTransactionRequest");
        // A cost must be positive and needs both its inventory account and its COGS account.
        if (Cost != null)
        {
            if (Cost.Amount <= 0)
                return (false, "NonPositiveCost");
            if (InventoryAccountId == null)
                return (false, "CostWithoutInventoryAccount");
            if (COGSAccountId == null)
                return (false, "CostWithoutCOGSAccount");
        }

        // Passing this check is what the non-null assertions on GivenDiscountAccountId and
        // CashAccountId below rely on.
        return IsValidSettlement(Amount, Paid, CashAccountId, Discount, GivenDiscountAccountId);
    }

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        _journalEntries.Clear();
        // Example with amount 1000, discount 100, cost 600 and paid 500: customer D1000, revenue
        // C1000, customer C100, discount D100, COGS D600, inventory C600, cash D500, customer
        // C500. The customer is left with 400 debit.
        Apply(CustomerAccountId, Amount, JournalEntryType.Debit);
        Apply(RevenueAccountId, Amount, JournalEntryType.Credit);
        if (Discount != null)
        {
            Apply(CustomerAccountId, Discount, JournalEntryType.Credit);
            Apply(GivenDiscountAccountId!.Value, Discount, JournalEntryType.Debit);
        }
        if (Cost != null)
        {
            // Validation guarantees both accounts whenever Cost is set.
            Apply(COGSAccountId!.Value, Cost, JournalEntryType.Debit);
            Apply(InventoryAccountId!.Value, Cost, JournalEntryType.Credit);
        }
        if (Paid != null)
        {
            Apply(CashAccountId!.Value, Paid, JournalEntryType.Debit);
            Apply(CustomerAccountId, Paid, JournalEntryType.Credit);
        }
    }
}
