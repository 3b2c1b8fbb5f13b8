/*
 * Defines the concrete request types that the tests pass to Transaction.Create, one for each
 * transaction kind. Each derives from TransactionRequest<T> for its transaction and implements
 * that kind's request interface. The types hold settable properties and nothing else; the money
 * fields default to zero USD, so an unset amount is a real value and not null. Nullable account
 * and money properties mark optional parts of a posting, such as a discount, a payment, a cost or
 * an exchange. The transaction tests show these being refused when an amount is set without its
 * account.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Tests;

// The request classes a caller writes on TransactionRequest<T>.

public class PaymentRequest : TransactionRequest<PaymentTransaction>, IPaymentRequest
{
    public AccountId CashAccountId { get; set; }
    public AccountId PayeeAccountId { get; set; }
    /// <summary>
    /// Payment and receipt discounts are a bare decimal, posted in the currency that Money starts
    /// in: USD in the tests, even when an exchange rate is set.
    /// </summary>
    public AccountId? ReceivedDiscountAccountId { get; set; }
    public decimal? Discount { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0m);
    public AccountId? ExchangeAccountId { get; set; }
    /// <summary>
    /// When set, the cash leg is converted at this rate through ExchangeAccountId; 100 USD at 1310
    /// IQD posts 131000 IQD to cash.
    /// </summary>
    public MoneyDto? ExchangeRate { get; set; }
}

public class ReceiptRequest : TransactionRequest<ReceiptTransaction>, IReceiptRequest
{
    public AccountId CashAccountId { get; set; }
    public AccountId PayerAccountId { get; set; }
    public AccountId? GivenDiscountAccountId { get; set; }
    public decimal? Discount { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0m);
    public AccountId? ExchangeAccountId { get; set; }
    public MoneyDto? ExchangeRate { get; set; }
}

public class SaleRequest : TransactionRequest<SaleTransaction>, ISaleTransactionRequest
{
    public AccountId CustomerAccountId { get; set; }
    public AccountId RevenueAccountId { get; set; }
    public AccountId? GivenDiscountAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? InventoryAccountId { get; set; }
    /// <summary>
    /// A Cost needs both InventoryAccountId and COGSAccountId; the sale is refused when either is
    /// missing.
    /// </summary>
    public AccountId? COGSAccountId { get; set; }
    public MoneyDto Amount { get; set; } = new("USD", 0m);
    public MoneyDto? Discount { get; set; }
    /// <summary>
    /// Paid requires CashAccountId, and Paid plus Discount must not exceed Amount: 50 plus 10
    /// against 100 passes, and 95 plus 10 is refused.
    /// </summary>
    public MoneyDto? Paid { get; set; }
    public MoneyDto? Cost { get; set; }
}

public class BuyRequest : TransactionRequest<BuyTransaction>, IBuyTransactionRequest
{
    public AccountId VendorAccountId { get; set; }
    public AccountId InventoryAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? ReceivedDiscountAccountId { get; set; }
    public MoneyDto Amount { get; set; } = new("USD", 0m);
    public MoneyDto? Discount { get; set; }
    public MoneyDto? Paid { get; set; }
}

public class ReturnSaleRequest : TransactionRequest<ReturnSaleTransaction>, IReturnSaleTransactionRequest
{
    public AccountId CustomerAccountId { get; set; }
    public AccountId RevenueAccountId { get; set; }
    public AccountId? ReceivedDiscountAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? InventoryAccountId { get; set; }
    public MoneyDto Amount { get; set; } = new("USD", 0m);
    public MoneyDto? Discount { get; set; }
    public MoneyDto? Paid { get; set; }
    public MoneyDto? Cost { get; set; }
}

public class ReturnBuyRequest : TransactionRequest<ReturnBuyTransaction>, IReturnBuyTransactionRequest
{
    /// <summary>
    /// In the tests this request debits CustomerAccountId by Amount and credits RevenueAccountId
    /// with what remains after Cost.
    /// </summary>
    public AccountId CustomerAccountId { get; set; }
    public AccountId RevenueAccountId { get; set; }
    public AccountId? GivenDiscountAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? InventoryAccountId { get; set; }
    public MoneyDto Amount { get; set; } = new("USD", 0m);
    public MoneyDto? Discount { get; set; }
    public MoneyDto? Paid { get; set; }
    public MoneyDto? Cost { get; set; }
}

public class ExpenseRequest : TransactionRequest<ExpenseTransaction>, IExpenseRequest
{
    public AccountId CashAccountId { get; set; }
    public AccountId ExpenseAccountId { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0m);
}

public class CashTransferRequest : TransactionRequest<CashTransferTransaction>, ICashTransferRequest
{
    public AccountId FromAccountId { get; set; }
    public AccountId ToAccountId { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0m);
}

public class CurrencyExchangeRequest : TransactionRequest<CurrencyExchangeTransaction>, ICurrencyExchangeRequest
{
    public AccountId SourceAccountId { get; set; }
    public AccountId CurrencyExchangeAccountId { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0m);
    /// <summary>
    /// The exchange multiplies Money by this rate and takes the rate's currency, so the 1 USD
    /// default leaves the amount and currency unchanged.
    /// </summary>
    public MoneyDto ExchangeRate { get; set; } = new("USD", 1m);
}

public class OpeningBalanceRequest : TransactionRequest<OpeningBalanceTransaction>, IOpeningBalanceRequest
{
    /// <summary>
    /// CaptialAccountId is posted on the side opposite BalanceState, and it must differ from
    /// NewAccountId.
    /// </summary>
    public AccountId CaptialAccountId { get; set; }
    public AccountId NewAccountId { get; set; }
    public MoneyDto Money { get; set; } = new("USD", 0m);
    /// <summary>
    /// BalanceState is the side the new account is posted on.
    /// </summary>
    public JournalEntryType BalanceState { get; set; }
}

public class BalanceEditRequest : TransactionRequest<BalanceEditTransaction>, IBalanceEditRequest
{
    /// <summary>
    /// Unlike the other requests, this one holds whole Account objects, because the gap to post
    /// depends on the account's current balance and nature.
    /// </summary>
    public Account DifferencesAccount { get; set; } = null!;
    public Account Account { get; set; } = null!;
    /// <summary>
    /// Money is the balance the account should end up with, not the amount posted; the posted gap
    /// is worked out from the current balance.
    /// </summary>
    public MoneyDto Money { get; set; } = new("USD", 0m);
    public JournalEntryType BalanceState { get; set; }
}

public class ManualRequest : TransactionRequest<ManualTransaction>, IManualTransactionRequest
{
    /// <summary>
    /// Entries are posted exactly as given; nothing balances them, so IsValid decides whether
    /// debits match credits in each currency.
    /// </summary>
    public JournalEntryRequest[] Entries { get; set; } = [];
}
