/*
 * Lists the account roles a transaction kind needs, one member per pair of kind and role such as
 * SaleRevenue or ReturnBuyInventory, and is passed to IChartOfAccounts.GetAsync alongside an
 * account query. Values run 0 to 32 with no gaps and are set explicitly.
 */
namespace ProjectLegolas.Accounts.Data;

public enum TransactionAccountOption
{
    PaymentCash = 0,
    PaymentPayee = 1,
    PaymentDiscount = 2,
    ReceiptCash = 3,
    ReceiptPayer = 4,
    ReceiptDiscount = 5,
    ExpenseCash = 6,
    ExpenseExpense = 7,
    SaleCustomer = 8,
    SaleCash = 9,
    SaleDiscount = 10,
    SaleRevenue = 11,
    SaleInventory = 12,
    SaleCOGS = 13,
    BuyVendor = 14,
    BuyCash = 15,
    BuyDiscount = 16,
    BuyInventory = 17,
    CashTransferAccountFrom = 18,
    CashTransferAccountTo = 19,
    CurrencyExchangeSource = 20,
    CurrencyExchangeCenter = 21,
    OpeningBalanceCaptial = 22,
    OpeningBalanceNew = 23,
    ReturnSaleCustomer = 24,
    ReturnSaleCash = 25,
    ReturnSaleDiscount = 26,
    ReturnSaleRevenue = 27,
    ReturnSaleInventory = 28,
    ReturnBuyVendor = 29,
    ReturnBuyCash = 30,
    ReturnBuyDiscount = 31,
    ReturnBuyInventory = 32,
}
