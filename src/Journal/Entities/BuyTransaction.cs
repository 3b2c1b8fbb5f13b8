/*
 * Turns a purchase request into balanced entries, following the steps Create calls in order.
 * SetProps reads the accounts and amounts from an IBuyTransactionRequest. IsValid then applies the
 * shared settlement rules to those values, and AppendJournalEntries posts two, four or six
 * entries.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Records a purchase. Inventory is debited and the vendor credited the amount; a discount moves
/// from the vendor to the received-discount account, and a paid amount from cash to the vendor.
/// </summary>
public class BuyTransaction : Transaction
{
    public AccountId VendorAccountId { get; set; }
    public AccountId InventoryAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? ReceivedDiscountAccountId { get; set; }

    /// <summary>
    /// A placeholder until SetProps copies the request's amount.
    /// </summary>
    public Money Amount { get; set; } = new Money("USD", 0m);
    public Money? Discount { get; set; }
    public Money? Paid { get; set; }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        // This check has to throw rather than return a message, because Create runs SetProps
        // before validation.
        if (request is not IBuyTransactionRequest buyRequest)
            throw new ArgumentException("Request must be a BuyTransactionRequest", nameof(request));
        VendorAccountId = buyRequest.VendorAccountId;
        InventoryAccountId = buyRequest.InventoryAccountId;
        CashAccountId = buyRequest.CashAccountId;
        ReceivedDiscountAccountId = buyRequest.ReceivedDiscountAccountId;
        Amount = buyRequest.Amount;
        Discount = buyRequest.Discount?.ToMoney();
        Paid = buyRequest.Paid?.ToMoney();
    }

    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IBuyTransactionRequest)
            return (false, "NotBuyTransactionRequest");

        // Passing this check is what makes the non-null assertions on ReceivedDiscountAccountId
        // and CashAccountId below hold: a discount requires its account, and a paid amount
        // requires a cash account.
        return IsValidSettlement(Amount, Paid, CashAccountId, Discount, ReceivedDiscountAccountId);
    }

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        // Clearing first keeps a repeated call from posting the entries twice.
        _journalEntries.Clear();
        // Example with amount 500, discount 50 and paid 300: inventory D500, vendor C500, vendor
        // D50, discount C50, vendor D300, cash C300. Debits and credits both total 850, and the
        // vendor is left with 150 credit.
        Apply(InventoryAccountId, Amount, JournalEntryType.Debit);
        Apply(VendorAccountId, Amount, JournalEntryType.Credit);
        if (Discount != null)
        {
            Apply(VendorAccountId, Discount, JournalEntryType.Debit);
            Apply(ReceivedDiscountAccountId!.Value, Discount, JournalEntryType.Credit);
        }
        if (Paid != null)
        {
            Apply(VendorAccountId, Paid, JournalEntryType.Debit);
            Apply(CashAccountId!.Value, Paid, JournalEntryType.Credit);
        }
    }
}
