// The caller's part: wires storage, the Iraqi chart, the journal and profit centres, seeds a
// business, posts a few transactions and prints a trial balance and the cash account's statement.
using Microsoft.Extensions.DependencyInjection;
using ProjectLegolas.Accounts.Data;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Data;
using ProjectLegolas.ProfitCenters.Services;
using ProjectLegolas.Stubs;

// Every registration is a singleton, so one InMemoryStore instance serves the whole run. The
// transaction repository is registered as an open generic, so each closed
// ITransactionRepository<T> resolves without a line of its own.
var services = new ServiceCollection()
    .AddSingleton<InMemoryStore>()
    .AddSingleton<IAccountRepository<Account>, InMemoryAccountRepository<Account>>()
    .AddSingleton<IJournalEntryRepository<JournalEntry>, InMemoryJournalEntryRepository>()
    .AddSingleton(typeof(ITransactionRepository<>), typeof(InMemoryTransactionRepository<>))
    .AddSingleton<IProfitCenterRepository, InMemoryProfitCenterRepository>()
    .AddSingleton<ITransactionNumberGenerator, SequentialTransactionNumberGenerator>()
    .AddSingleton<IAccountNumberGenerator<Account>, StandardAccountNumberGenerator<Account>>()
    .AddSingleton<IChartOfAccounts<Account>, IraqiChartOfAccounts<Account>>()
    .AddSingleton<IProfitCenterService, ProfitCenterService>()
    .AddSingleton<IJournal, Journal>()
    .BuildServiceProvider();

var chart = services.GetRequiredService<IChartOfAccounts<Account>>();
var journal = services.GetRequiredService<IJournal>();
// Every seed call, account lookup and request below carries this one id.
var businessId = Guid.NewGuid();

// Seeding has to come before the lookups below. FindByNumberAsync calls Single, which throws when
// a number matches no account or more than one.
await chart.SeedAsync(businessId);
var cash = await FindByNumberAsync("18111");
var customer = await FindByNumberAsync("18411");
var expense = await FindByNumberAsync("354");
var capital = await FindByNumberAsync("211");
// Revenue is looked up by the role it plays rather than by its number.
var revenue = await chart.FindFrequentlyUsedAccountAsync(businessId, CommonAccountOption.SalesRevenue);

// Create copies the request's values, validates them and builds the entries before AppendAsync
// sees the transaction. A request that fails validation throws InvalidDataException here. With no
// Id or Timestamp set, the transaction gets a new ULID and takes its time from that ULID.
await journal.AppendAsync(Transaction.Create<OpeningBalanceTransaction, OpeningBalanceRequest>(new OpeningBalanceRequest
{
    BusinessId = businessId, Note = "Opening cash", CaptialAccountId = capital.Id, NewAccountId = cash.Id,
    Money = new MoneyDto("IQD", 1_000_000m), BalanceState = JournalEntryType.Debit
}));
// With no discount and no cost, this posts four entries: customer debit 250,000, revenue credit
// 250,000, cash debit 100,000 and customer credit 100,000. The customer is left 150,000 on the
// debit side. The paid 100,000 passes validation because it does not exceed the amount and
// CashAccountId is set.
await journal.AppendAsync(Transaction.Create<SaleTransaction, SaleRequest>(new SaleRequest
{
    BusinessId = businessId, Note = "Sale, part paid", CustomerAccountId = customer.Id, RevenueAccountId = revenue.Id,
    CashAccountId = cash.Id, Amount = new MoneyDto("IQD", 250_000m), Paid = new MoneyDto("IQD", 100_000m)
}));
// Posts expense debit 40,000 and cash credit 40,000.
await journal.AppendAsync(Transaction.Create<ExpenseTransaction, ExpenseRequest>(new ExpenseRequest
{
    BusinessId = businessId, Note = "Office supplies", CashAccountId = cash.Id, ExpenseAccountId = expense.Id,
    Money = new MoneyDto("IQD", 40_000m)
}));
// Saving happens once, after all three appends and before either report is read.
await journal.SaveChangesAsync();

Console.WriteLine("Trial balance (IQD)");
var rows = await chart.GetTrialBalanceAsync(businessId, new GetBalanceSummaryQuery { Currency = "IQD" });
foreach (var row in rows)
    Console.WriteLine($"{row.Number,-8} {row.Name,-30} {row.Debit,12:N0} {row.Credit,12:N0}");
// The label is padded to 39 characters, which is 8 for the number, 1 space and 30 for the name.
// That puts the totals under the Debit and Credit columns of the rows above.
Console.WriteLine($"{"Total",-39} {rows.Sum(x => x.Debit),12:N0} {rows.Sum(x => x.Credit),12:N0}");

Console.WriteLine();
Console.WriteLine($"Statement of {cash.Number} {cash.Name} (IQD)");
// Offset and Limit are left unset, so the query's Skip is 0 and its Take falls back to 25.
var statement = await journal.GetAccountStatementsAsync<Account>(new GetAccountStatementsQuery
{
    AccountId = cash.Id, Currency = Currency.From("IQD")
});
foreach (var line in statement)
    Console.WriteLine($"{line.TransactionType,-28} {line.Type,-6} {line.Amount.Value,12:N0} {line.Balance,12:N0}  {line.Note}");

// Captures chart and businessId from the top-level code.
async Task<Account> FindByNumberAsync(string number) =>
    (await chart.GetAsync(new GetAccountsQuery<Account> { BusinessId = businessId, Numbers = [number] })).Single();

/// <summary>
/// Each request class implements the interface that its transaction's SetProps checks for; with any
/// other request type, SetProps throws ArgumentException. The property names follow that interface.
/// </summary>
class OpeningBalanceRequest : TransactionRequest<OpeningBalanceTransaction>, IOpeningBalanceRequest
{
    public AccountId CaptialAccountId { get; set; }
    public AccountId NewAccountId { get; set; }
    /// <summary>
    /// Defaults to zero IQD.
    /// </summary>
    public MoneyDto Money { get; set; } = new("IQD", 0m);
    public JournalEntryType BalanceState { get; set; }
}

class SaleRequest : TransactionRequest<SaleTransaction>, ISaleTransactionRequest
{
    public AccountId CustomerAccountId { get; set; }
    public AccountId RevenueAccountId { get; set; }
    /// <summary>
    /// The optional accounts are checked only when their amount is set: Paid needs CashAccountId,
    /// Discount needs GivenDiscountAccountId, and Cost needs both InventoryAccountId and
    /// COGSAccountId.
    /// </summary>
    public AccountId? GivenDiscountAccountId { get; set; }
    public AccountId? CashAccountId { get; set; }
    public AccountId? InventoryAccountId { get; set; }
    public AccountId? COGSAccountId { get; set; }
    /// <summary>
    /// If Amount is left at zero, SaleTransaction rejects the request with NonPositiveAmount.
    /// </summary>
    public MoneyDto Amount { get; set; } = new("IQD", 0m);
    public MoneyDto? Discount { get; set; }
    public MoneyDto? Paid { get; set; }
    public MoneyDto? Cost { get; set; }
}

class ExpenseRequest : TransactionRequest<ExpenseTransaction>, IExpenseRequest
{
    public AccountId CashAccountId { get; set; }
    public AccountId ExpenseAccountId { get; set; }
    /// <summary>
    /// If Money is left at zero, ExpenseTransaction rejects the request with NonPositiveMoney.
    /// </summary>
    public MoneyDto Money { get; set; } = new("IQD", 0m);
}
