/*
 * Describes a payment from a cash account to a payee. The discount is a plain nullable decimal
 * with its own nullable account, and the exchange account and rate are nullable as well.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IPaymentRequest : ITransactionRequest<PaymentTransaction>
{
    AccountId CashAccountId { get; set; }
    AccountId PayeeAccountId { get; set; }
    AccountId? ReceivedDiscountAccountId { get; set; }
    decimal? Discount { get; set; }
    MoneyDto Money { get; set; }
    AccountId? ExchangeAccountId { get; set; }
    MoneyDto? ExchangeRate { get; set; }
}
