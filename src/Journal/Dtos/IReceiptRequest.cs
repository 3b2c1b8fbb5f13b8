/*
 * Has the same shape as the payment request, but for a payer, and its discount account is
 * GivenDiscountAccountId instead of ReceivedDiscountAccountId.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IReceiptRequest : ITransactionRequest<ReceiptTransaction>
{
    AccountId CashAccountId { get; set; }
    AccountId PayerAccountId { get; set; }
    AccountId? GivenDiscountAccountId { get; set; }
    decimal? Discount { get; set; }
    MoneyDto Money { get; set; }
    AccountId? ExchangeAccountId { get; set; }
    MoneyDto? ExchangeRate { get; set; }
}
