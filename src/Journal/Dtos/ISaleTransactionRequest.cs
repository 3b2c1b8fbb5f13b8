/*
 * Describes a sale with amount, discount, paid and cost values and required customer and revenue
 * accounts. The given-discount, cash, inventory and COGS account ids are nullable; COGS is the one
 * account the return requests lack.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
namespace ProjectLegolas.Journal.Dtos;
public interface ISaleTransactionRequest : ITransactionRequest<SaleTransaction>
{
    AccountId CustomerAccountId { get; set; }
    AccountId RevenueAccountId { get; set; }
    AccountId? GivenDiscountAccountId { get; set; }
    AccountId? CashAccountId { get; set; }
    AccountId? InventoryAccountId { get; set; }
    AccountId? COGSAccountId { get; set; }
    MoneyDto Amount { get; set; }
    MoneyDto Discount { get; set; }
    MoneyDto Paid { get; set; }
    MoneyDto Cost { get; set; }
}
