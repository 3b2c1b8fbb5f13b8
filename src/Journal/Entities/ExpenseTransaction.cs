/*
 * Builds a two-entry expense payment. The cash and expense accounts and the amount come from an
 * IExpenseRequest, the amount must be positive, and then the pair of entries is posted.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Pays an expense out of cash: the expense account is debited and the cash account credited.
/// </summary>
public class ExpenseTransaction : Transaction
{
    public AccountId CashAccountId { get; set; }
    public AccountId ExpenseAccountId { get; set; }

    /// <summary>
    /// A placeholder until SetProps copies the request's money.
    /// </summary>
    public Money Money { get; set; } = new Money("USD", 0m);

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not IExpenseRequest expenseRequest)
            throw new ArgumentException("Request must be an ExpenseRequest", nameof(request));
        CashAccountId = expenseRequest.CashAccountId;
        ExpenseAccountId = expenseRequest.ExpenseAccountId;
        Money = expenseRequest.Money;
    }

    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IExpenseRequest)
            return (false, "NotExpenseRequest");
        // A zero amount is rejected as well as a negative one.
        if (Money.Amount <= 0)
            return (false, "NonPositiveMoney");
        return (true, string.Empty);
    }

    /// <summary>
    /// Example: 40,000 posts expense D40,000 and cash C40,000.
    /// </summary>
    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        _journalEntries.Clear();
        Apply(ExpenseAccountId, Money, JournalEntryType.Debit);
        Apply(CashAccountId, Money, JournalEntryType.Credit);
    }
}
