/*
 * Request contract for an inventory-consume transaction: source inventory account, consume account
 * and amount.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;

public interface IInventoryConsumeRequest : ITransactionRequest<InventoryConsumeTransaction>
{
    AccountId InventoryAccountId { get; set; }
    AccountId InventoryConsumeAccountId { get; set; }
    MoneyDto Money { get; set; }
}
