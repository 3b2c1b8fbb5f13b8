/*
 * Records an opening balance as two journal entries of the same Money. The new account goes on the
 * side given by the request's BalanceState, and the capital account goes on the opposite side, so
 * debits equal credits. SetProps copies both account ids and the amount from the request. IsValid
 * checks them, and AppendJournalEntries builds the pair from the copied values on this instance.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Monetary;
namespace ProjectLegolas.Journal.Entities;

public class OpeningBalanceTransaction : Transaction
{
    public AccountId CaptialAccountId { get; set; }
    public Account? CaptialAccount { get; set; }
    public AccountId NewAccountId { get; set; }
    public Account? NewAccount { get; set; }

    /// <summary>
    /// The default amount is zero USD until SetProps replaces it with the request's Money.
    /// </summary>
    public Money Money { get; set; } = new Money("USD", 0);

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not Dtos.IOpeningBalanceRequest openingBalanceRequest)
        {
            throw new ArgumentException("Request must be an OpeningBalanceRequest", nameof(request));
        }

        // Clearing first keeps a repeated call from leaving stale entries beside the new pair.
        _journalEntries.Clear();


        // Apply to capital account, on the side opposite the new account
        Apply(new JournalEntry()
        {
            AccountId = CaptialAccountId,
            Money = Money,
            Type = openingBalanceRequest.BalanceState == JournalEntryType.Debit ? JournalEntryType.Credit : JournalEntryType.Debit,
            TransactionId = Id,
            TransactionType = "OpeningBalanceTransaction",
            Timestamp = Timestamp
        });

        // Apply to new account
        Apply(new JournalEntry()
        {
            AccountId = NewAccountId,
            Money = Money,
            Type = openingBalanceRequest.BalanceState,
            TransactionId = Id,
            TransactionType = "OpeningBalanceTransaction",
            Timestamp = Timestamp
        });
    }

    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        var (isValid, errorMessage) = IsValid<TTransaction, TRequest>(request);
        if (!isValid)
        {
            // Failures surface as a plain Exception whose message is the short code from IsValid,
            // such as "NonPositiveMoney".
            throw new Exception(errorMessage);
        }
    }

    /// <summary>
    /// Checks run in order and the first failure wins. The last two read this instance's ids rather
    /// than the request's, so they only pass after SetProps has copied them.
    /// </summary>
    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not Dtos.IOpeningBalanceRequest openingBalanceRequest)
        {
            return (false, "NotOpeningBalanceRequest");
        }
        if (openingBalanceRequest.CaptialAccountId == openingBalanceRequest.NewAccountId)
        {
            return (false, "SameCapitalAndNewAccount");
        }
        // Zero is rejected as well as negatives, so 0 USD fails with "NonPositiveMoney".
        if (openingBalanceRequest.Money.Amount <= 0)
        {
            return (false, "NonPositiveMoney");
        }
        if (NewAccountId.Value == Ulid.Empty)
        {
            return (false, "EmptyNewAccountId");
        }
        if (CaptialAccountId.Value == Ulid.Empty)
        {
            return (false, "EmptyCapitalAccountId");
        }
        return (true, string.Empty);
    }

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        // The base SetProps runs before the opening-balance values are copied, so the shared
        // properties are set first.
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not Dtos.IOpeningBalanceRequest openingBalanceRequest)
        {
            throw new ArgumentException("Request must be an OpeningBalanceRequest", nameof(request));
        }
        CaptialAccountId = openingBalanceRequest.CaptialAccountId;
        NewAccountId = openingBalanceRequest.NewAccountId;
        Money = openingBalanceRequest.Money;
    }
}
