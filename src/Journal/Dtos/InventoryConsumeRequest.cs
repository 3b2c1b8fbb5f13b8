/*
 * Request data that InventoryConsumeTransaction reads through IInventoryConsumeRequest to
 * validate, fill its properties and build its journal entries.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;

public class InventoryConsumeRequest : TransactionRequest<InventoryConsumeTransaction>, IInventoryConsumeRequest, ITransactionRequest<InventoryConsumeTransaction>
{
    public AccountId InventoryAccountId { get; set; }
    public AccountId InventoryConsumeAccountId { get; set; }
    /// <summary>
    /// Starts as zero USD, which IsValid rejects, so callers must set a positive amount.
    /// </summary>
    public MoneyDto Money { get; set; } = new MoneyDto("USD", 0);
}
