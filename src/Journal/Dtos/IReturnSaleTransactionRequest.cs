/*
 * Has the same shape as the return-buy request, except that its discount account is
 * ReceivedDiscountAccountId; the discount, cash and inventory account ids are nullable.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IReturnSaleTransactionRequest : ITransactionRequest<ReturnSaleTransaction>
{
    AccountId CustomerAccountId { get; set; }
    AccountId RevenueAccountId { get; set; }
    AccountId? ReceivedDiscountAccountId { get; set; }
    AccountId? CashAccountId { get; set; }
    AccountId? InventoryAccountId { get; set; }
    MoneyDto Amount { get; set; }
    MoneyDto Discount { get; set; }
    MoneyDto Paid { get; set; }
    MoneyDto Cost { get; set; } 
}
