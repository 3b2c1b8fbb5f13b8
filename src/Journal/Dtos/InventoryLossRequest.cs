/*
 * Request data that InventoryLossTransaction reads through IInventoryLossRequest to validate, fill
 * its properties and build its journal entries.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;

public class InventoryLossRequest : TransactionRequest<InventoryLossTransaction>, IInventoryLossRequest, ITransactionRequest<InventoryLossTransaction>
{
    public AccountId InventoryAccountId { get; set; }
    public AccountId InventoryLossAccountId { get; set; }
    /// <summary>
    /// Starts as zero USD, which IsValid rejects, so callers must set a positive amount.
    /// </summary>
    public MoneyDto Money { get; set; } = new MoneyDto("USD", 0);
}
