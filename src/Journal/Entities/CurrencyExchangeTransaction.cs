using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Entities;

/// <summary>
/// Exchanges money held in the source account through the exchange account, as the exchange legs of
/// PaymentTransaction do. Example: 100 USD at a rate of 1310 IQD credits the source 100 USD and
/// debits it 131000 IQD; the exchange account takes the opposite sides.
/// </summary>
public class CurrencyExchangeTransaction : Transaction
{
    public AccountId SourceAccountId { get; set; }
    public AccountId CurrencyExchangeAccountId { get; set; }

    /// <summary>
    /// Placeholders until SetProps copies the request's values.
    /// </summary>
    public Money Money { get; set; } = new Money("USD", 0m);
    public Money ExchangeRate { get; set; } = new Money("USD", 1m);

    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not ICurrencyExchangeRequest currencyExchangeRequest)
            throw new ArgumentException("Request must be a CurrencyExchangeRequest", nameof(request));
        SourceAccountId = currencyExchangeRequest.SourceAccountId;
        CurrencyExchangeAccountId = currencyExchangeRequest.CurrencyExchangeAccountId;
        Money = currencyExchangeRequest.Money;
        ExchangeRate = currencyExchangeRequest.ExchangeRate;
    }

    protected override (bool isValid, string message) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not ICurrencyExchangeRequest)
            return (false, "NotCurrencyExchangeRequest");
        if (Money.Amount <= 0)
            return (false, "NonPositiveMoney");
        return (true, string.Empty);
    }

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        _journalEntries.Clear();
        var exchangedMoney = Money.Exchange(ExchangeRate);
        Apply(SourceAccountId, Money, JournalEntryType.Credit);
        Apply(SourceAccountId, exchangedMoney, JournalEntryType.Debit);
        Apply(CurrencyExchangeAccountId, Money, JournalEntryType.Debit);
        Apply(CurrencyExchangeAccountId, exchangedMoney, JournalEntryType.Credit);
    }
}
