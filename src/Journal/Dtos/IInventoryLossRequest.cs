/*
 * Request contract for an inventory-loss transaction: source inventory account, loss account and
 * amount.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;

public interface IInventoryLossRequest : ITransactionRequest<InventoryLossTransaction>
{
    AccountId InventoryAccountId { get; set; }
    AccountId InventoryLossAccountId { get; set; }
    MoneyDto Money { get; set; }
}
