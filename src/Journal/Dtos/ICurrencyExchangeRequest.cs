/*
 * Describes a currency exchange with a source account, an exchange account, an amount and an
 * exchange rate; the rate is also carried as a MoneyDto.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface ICurrencyExchangeRequest : ITransactionRequest<CurrencyExchangeTransaction>
{
    AccountId SourceAccountId { get; set; }
    AccountId CurrencyExchangeAccountId { get; set; }
    MoneyDto Money { get; set; }
    MoneyDto ExchangeRate { get; set; }
}
