/*
 * Builds a cash transfer in two entries. SetProps reads the accounts and money from an
 * ICashTransferRequest, IsValid checks them, and AppendJournalEntries posts the pair, in the order
 * Create calls these steps.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Moves money between two cash accounts: the from-account is credited and the to-account debited.
/// </summary>
public class CashTransferTransaction : Transaction
{
    public AccountId FromAccountId { get; set; }
    public AccountId ToAccountId { get; set; }

    /// <summary>
    /// A placeholder until SetProps copies the request's money.
    /// </summary>
    public Money Money { get; set; } = new Money("USD", 0m);

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not ICashTransferRequest cashTransferRequest)
            throw new ArgumentException("Request must be a CashTransferRequest", nameof(request));
        FromAccountId = cashTransferRequest.FromAccountId;
        ToAccountId = cashTransferRequest.ToAccountId;
        Money = cashTransferRequest.Money;
    }

    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not ICashTransferRequest)
            return (false, "NotCashTransferRequest");
        // A zero amount is rejected as well as a negative one.
        if (Money.Amount <= 0)
            return (false, "NonPositiveMoney");
        // If both ids were the same account, its debit and credit would cancel out.
        if (FromAccountId == ToAccountId)
            return (false, "SameFromAndToAccount");
        return (true, string.Empty);
    }

    /// <summary>
    /// Example: moving 200 from account A to account B posts A credit 200 and B debit 200.
    /// </summary>
    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        _journalEntries.Clear();
        Apply(FromAccountId, Money, JournalEntryType.Credit);
        Apply(ToAccountId, Money, JournalEntryType.Debit);
    }
}
