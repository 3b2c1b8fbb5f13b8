/*
 * Describes a buy with vendor and inventory accounts and amount, discount and paid values; the
 * cash and received-discount account ids are nullable, so a request may leave them unset.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IBuyTransactionRequest : ITransactionRequest<BuyTransaction>
{
    AccountId VendorAccountId { get; set; }
    AccountId InventoryAccountId { get; set; }
    AccountId? CashAccountId { get; set; }
    AccountId? ReceivedDiscountAccountId { get; set; }
    MoneyDto Amount { get; set; }
    MoneyDto Discount { get; set; }
    MoneyDto Paid { get; set; }
}
