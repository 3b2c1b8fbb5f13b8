/*
 * Lists the common accounts that chart-of-accounts code looks up by option.
 */
namespace ProjectLegolas.Accounts.Data;

public enum CommonAccountOption
{
    Cash,
    Customers,
    Vendors,
    COGS,
    Inventory,
    SalesRevenue,
    Capital,
    GivenDiscount,
    ReceivedDiscount,
    CashDifferences,
    InventoryDifferences,
}
