/*
 * Builds and queries an account tree in which an account's place is encoded in its number, so most
 * rules here are number-prefix tests. SeedAsync writes the fixed tree in Accounts once per
 * business. The option tables map common account roles to a parent number and to a default leaf
 * number "parent/n". The rule table maps transaction type names to prefix predicates: its compiled
 * copy checks one account in memory, and its expression form is combined into query filters.
 * FindFrequentlyUsedAccountAsync looks for the leaf first, then needs the parent, and only then
 * creates the leaf. All reads and writes go through Repository.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Data;

public partial class IraqiIntlChartOfAccounts<
    TAccount>(IAccountRepository<TAccount> repository, IAccountNumberGenerator<TAccount> accountNumberGenerator)
    : ChartOfAccounts<TAccount>(repository, accountNumberGenerator)
    where TAccount : Account, new()
{
    /// <summary>
    /// Maps a transaction type name, compared by ordinal key, to a predicate on the account number.
    /// For example, an account numbered "13411/2" passes "SaleCash" because it starts with "13411".
    /// A prefix test also matches deeper numbers, so "3" under "ExpenseExpense" accepts every
    /// account in the 3 branch, including "3641/1". The rules are kept as expression trees so
    /// GetAccountTransactionValidityExpression can splice them into database queries.
    /// </summary>
    protected static readonly Dictionary<string, Expression<Func<Account, bool>>>
        TransactionTypeValidationRules = new()
        {
            // --- قيود المبيعات ---
            ["SaleCash"] = a => a.Number.StartsWith("13411"), // الصندوق
            ["SaleCustomer"] = a => a.Number.StartsWith("13213"), // العملاء
            ["SaleRevenue"] = a => a.Number.StartsWith("4213"), // الإيرادات
            ["SaleCOGS"] = a => a.Number.StartsWith("3641"), // تكلفة البضاعة
            ["SaleInventory"] = a => a.Number.StartsWith("13171"),
            ["SaleDiscount"] = a => a.Number.StartsWith("353"),

            // --- قيود المرتجع ---
            ["ReturnSaleCustomer"] = a => a.Number.StartsWith("13213"),
            ["ReturnSaleCash"] = a => a.Number.StartsWith("13411"),
            ["ReturnSaleInventory"] = a => a.Number.StartsWith("13171"),
            ["ReturnSaleRevenue"] = a => a.Number.StartsWith("4213"),
            ["ReturnSaleDiscount"] = a => a.Number.StartsWith("353"),

            // --- قيود المشتريات ---
            ["BuyCash"] = a => a.Number.StartsWith("13411"), // الصندوق
            ["BuyDiscount"] = a => a.Number.StartsWith("492"), // خصم مكتسب (تقليل التكلفة)
            ["BuyInventory"] = a => a.Number.StartsWith("13171"), // المخزون
            ["BuyVendor"] = a => a.Number.StartsWith("23213"), // الموردين (للمشتريات بالآجل)

            // --- قيود مرتجع المشتريات ---
            ["ReturnBuyCash"] = a => a.Number.StartsWith("13411"),
            ["ReturnBuyDiscount"] = a => a.Number.StartsWith("492"),
            ["ReturnBuyInventory"] = a => a.Number.StartsWith("13171"),
            ["ReturnBuyVendor"] = a => a.Number.StartsWith("23213"),

            // --- قيود العهدة البنكية
            ["CashTransferAccountFrom"] = a => a.Number.StartsWith("18"),
            ["CashTransferAccountTo"] = a => a.Number.StartsWith("18"),

            // --- قيود الافتتاحية (ترصيد البدايات) ---
            ["OpeningBalanceCaptial"] = a => a.Number.StartsWith("26112/1"), // رأس المال السهمي كحل افتراضي
            ["OpeningBalanceNew"] = a => true, // السماح بأي حساب

            // --- قيود المصروفات ---
            ["ExpenseCash"] = a => a.Number.StartsWith("13411"), // الصندوق (يعتبر دائن لأنه ينقص النقدية)
            ["ExpenseExpense"] = a => a.Number.StartsWith("3"), // أي حساب من حسابات المصاريف (3)

            // --- قيود الدفع ---
            ["PaymentCash"] = a => a.Number.StartsWith("13411"), // الصندوق
            ["PaymentPayee"] = a => a.Number.StartsWith("1") || a.Number.StartsWith("2"), // أي حساب من 1 و 2
            ["PaymentDiscount"] = a => a.Number.StartsWith("492"), // تقليل التكلفة

            // --- قيود القبض ---
            ["ReceiptCash"] = a => a.Number.StartsWith("13411"), // الصندوق
            ["ReceiptPayer"] = a => a.Number.StartsWith("1") || a.Number.StartsWith("2"), // العملاء (من حسابات 1 و 2)
            ["ReceiptDiscount"] = a => a.Number.StartsWith("353") // الخصم المسموح به
        };

    /// <summary>
    /// Compiled once from the expression table for in-memory checks in
    /// IsValidAccountForTransactionAsync. Static initializers run in textual order, so this field
    /// must stay below TransactionTypeValidationRules or it would read null. Being static in a
    /// generic class, each closed TAccount type gets its own copy.
    /// </summary>
    private static readonly Dictionary<string, Func<Account, bool>>
        _compiledTransactionTypeValidationRules =
            TransactionTypeValidationRules.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Compile());

    /// <summary>
    /// Template tree written by SeedAsync for a business that has no accounts yet. Each entry names
    /// its parent by ParentNumber, not by id. Most codes come from the SubTypes, LeveledSubTypes
    /// and DeeplyLeveledSubTypes members, so the numbers are defined there. The array reference is
    /// readonly, but its element objects can still be changed.
    /// </summary>
    public static readonly AccountTreeRequest.AddAccountRequest[] Accounts =
    [
        new()
        {
            // The three roots "1", "2" and "3" have no ParentNumber and carry an explicit Nature.
            // Of the roots, only "1" and "3" are marked profit-center eligible.
            Number = "1",
            Name = AccountTypes.Assets.Name,
            Nature = AccountNature.DebitNormal,
            Note = "1",
            IsProfitCenterEligible = true
        },
        new()
        {
            Number = "2",
            Name = AccountTypes.Liabilities.Name,
            Nature = AccountNature.CreditNormal
        },
        new()
        {
            Number = "3",
            Name = AccountTypes.Expenses.Name,
            Nature = AccountNature.DebitNormal,
            Note = "3",
            IsProfitCenterEligible = true
        },
        new() { ParentNumber = "1", Name = SubTypes.CurrentAccounts.Name, Number = SubTypes.CurrentAccounts.Code },
        new() { ParentNumber = "11", Number = "111", Name = "حسابات الصناديق" },
        new()
        {
            ParentNumber = "111", Name = LeveledSubTypes.CurrentAccountInIraqiDinars.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.CurrentAccountInIraqiDinars.Code
        },
        new()
        {
            ParentNumber = "111", Name = LeveledSubTypes.CurrentAccountInSyrianPounds.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.CurrentAccountInSyrianPounds.Code
        },
        new()
        {
            ParentNumber = "111", Name = LeveledSubTypes.CurrentAccountsInForeignCurrencies.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.CurrentAccountsInForeignCurrencies.Code
        },
        new()
        {
            ParentNumber = "111", Name = LeveledSubTypes.OtherSavingsAndBondAccounts.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.OtherSavingsAndBondAccounts.Code
        },
        new()
        {
            ParentNumber = "1", Number = SubTypes.ShortTermInvestments.Code, Name = SubTypes.ShortTermInvestments.Name,
            Nature = AccountNature.DebitNormal, Note = "1"
        },
        new()
        {
            ParentNumber = "12", Name = LeveledSubTypes.LocalManufacturingInventories.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.LocalManufacturingInventories.Code
        },
        new()
        {
            ParentNumber = "126", Name = LeveledSubTypes.ExportInventoriesAndTransits.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ExportInventoriesAndTransits.Code, Note = "1"
        },
        new()
        {
            ParentNumber = "12", Name = LeveledSubTypes.ReservePartsInventory.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ReservePartsInventory.Code
        },
        new() { ParentNumber = "1", Name = SubTypes.ReceivableAccounts.Name, Number = SubTypes.ReceivableAccounts.Code },
        new()
        {
            ParentNumber = "13", Name = LeveledSubTypes.DueToReceive.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.DueToReceive.Code, Note = "1"
        },
        new()
        {
            ParentNumber = "13", Name = LeveledSubTypes.ReceivableInvoices.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ReceivableInvoices.Code, Note = "1"
        },
        new()
        {
            ParentNumber = "1",
            Name = LeveledSubTypes.InvestmentInIraqiBonds.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.InvestmentInIraqiBonds.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "14",
            Name = LeveledSubTypes.InvestmentInForeignBonds.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.InvestmentInForeignBonds.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "14",
            Name = LeveledSubTypes.InvestmentInOtherCases.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.InvestmentInOtherCases.Code,
            Note = "1"
        },
        new() { ParentNumber = "1", Name = SubTypes.FixedAssets.Name, Number = SubTypes.FixedAssets.Code },
        new()
        {
            ParentNumber = "15",
            Name = LeveledSubTypes.ConcretePangs.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ConcretePangs.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "15",
            Name = LeveledSubTypes.EquipmentAndMachinery.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.EquipmentAndMachinery.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "15",
            Name = LeveledSubTypes.CarsAndTransport.Name,
            Number = LeveledSubTypes.CarsAndTransport.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "15",
            Name = LeveledSubTypes.FurnitureAndEquipments.Name,
            Number = LeveledSubTypes.FurnitureAndEquipments.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "15",
            Name = LeveledSubTypes.AmortizationReserve.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.AmortizationReserve.Code,
            Note = "1"
        },
        new() { ParentNumber = "2", Name = SubTypes.CurrentLiabilities.Name, Number = SubTypes.CurrentLiabilities.Code },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.MaintenanceAndLegalLiabilities.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.MaintenanceAndLegalLiabilities.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.DepositsAndDeposits.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.DepositsAndDeposits.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.TaxesDuesAndDuties.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.TaxesDuesAndDuties.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.ExpensesInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.ExpensesInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.SocialSecurityInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.SocialSecurityInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.GovernmentPaymentInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.GovernmentPaymentInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.MaterialSupplyInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.MaterialSupplyInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.RegularWorkersInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.RegularWorkersInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.SavingsSocialSecurityInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.SavingsSocialSecurityInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = LeveledSubTypes.MonthlyInvoices.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.MonthlyInvoices.Code
        },
        new()
        {
            ParentNumber = "2", Number = SubTypes.LongTermLiabilities.Code, Name = SubTypes.LongTermLiabilities.Name,
            Nature = AccountNature.CreditNormal, Note = "2"
        },
        new()
        {
            ParentNumber = "22", Name = LeveledSubTypes.LongTermLeasing.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.LongTermLeasing.Code
        },
        new()
        {
            ParentNumber = "22", Name = LeveledSubTypes.MediumTermLeasing.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.MediumTermLeasing.Code
        },
        new()
        {
            ParentNumber = "22", Name = LeveledSubTypes.LongTermFinancialLiabilities.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.LongTermFinancialLiabilities.Code
        },
        new()
        {
            ParentNumber = "2", Name = SubTypes.Capital.Name, Number = SubTypes.Capital.Code,
            Note = "2"
        },
        new()
        {
            ParentNumber = "26121",
            Name = LeveledSubTypes.LegalAdvancesToPublicSector.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.LegalAdvancesToPublicSector.Code
        },
        new()
        {
            ParentNumber = "26121",
            Name = LeveledSubTypes.ReturnsToPublicSector.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.ReturnsToPublicSector.Code
        },
        new()
        {
            ParentNumber = "2612",
            Name = LeveledSubTypes.EmployeePlanInvestmentAndSavingAccount.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.EmployeePlanInvestmentAndSavingAccount.Code
        },
        new()
        {
            ParentNumber = "2612",
            Name = LeveledSubTypes.StateInvestments.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.StateInvestments.Code
        },
        new()
        {
            ParentNumber = "261",
            Name = LeveledSubTypes.CentralBankSavingsPlan.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.CentralBankSavingsPlan.Code
        },
        new()
        {
            ParentNumber = "26112",
            Name = LeveledSubTypes.IndefiniteSavingsPlans.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.IndefiniteSavingsPlans.Code
        },
        new()
        {
            ParentNumber = "261",
            Name = LeveledSubTypes.CentralBankInvestmentPlan.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.CentralBankInvestmentPlan.Code
        },
        new()
        {
            ParentNumber = "261",
            Name = LeveledSubTypes.ForeignTourismInvestmentPlan.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.ForeignTourismInvestmentPlan.Code
        },
        new()
        {
            ParentNumber = "3", Name = SubTypes.UnderCategory.Name, Number = SubTypes.UnderCategory.Code
        },
        new() { ParentNumber = "3", Name = SubTypes.WorkingExpenses.Name, Number = SubTypes.WorkingExpenses.Code },
        new()
        {
            ParentNumber = "35",
            Name = SubTypes.EstimatedProjects.Name,
            Number = SubTypes.EstimatedProjects.Code
        },
        new()
        {
            ParentNumber = "34",
            Name = SubTypes.YearlyExpenseAccount.Name,
            Number = SubTypes.YearlyExpenseAccount.Code
        },
        new()
        {
            ParentNumber = "33",
            Name = SubTypes.HiddenLosses.Name,
            Number = SubTypes.HiddenLosses.Code
        },
        new()
        {
            ParentNumber = "241322",
            Name = LeveledSubTypes.SavingsSocialSecurityInvoices.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.SavingsSocialSecurityInvoices.Code
        },
        new()
        {
            ParentNumber = "241321",
            Name = DeeplyLeveledSubTypes.SalariesTransfers.Name,
            Nature = AccountNature.CreditNormal,
            Number = DeeplyLeveledSubTypes.SalariesTransfers.Code
        },
        new()
        {
            ParentNumber = "241321",
            Name = DeeplyLeveledSubTypes.SalariesDayExpenses.Name,
            Nature = AccountNature.CreditNormal,
            Number = DeeplyLeveledSubTypes.SalariesDayExpenses.Code
        },
        new()
        {
            ParentNumber = "241331",
            Name = DeeplyLeveledSubTypes.HavaleDisbursement.Name,
            Nature = AccountNature.CreditNormal,
            Number = DeeplyLeveledSubTypes.HavaleDisbursement.Code
        },
        new()
        {
            ParentNumber = "241332",
            Name = DeeplyLeveledSubTypes.SalariesDaysExpense.Name,
            Nature = AccountNature.CreditNormal,
            Number = DeeplyLeveledSubTypes.SalariesDaysExpense.Code
        },
        new()
        {
            ParentNumber = "1",
            Name = DeeplyLeveledSubTypes.LocalMechanicsWarehouse.Name,
            Nature = AccountNature.DebitNormal,
            Number = DeeplyLeveledSubTypes.LocalMechanicsWarehouse.Code
        },
        new()
        {
            ParentNumber = "1",
            Name = DeeplyLeveledSubTypes.OverdueInventoriesMechanics.Name,
            Nature = AccountNature.DebitNormal,
            Number = DeeplyLeveledSubTypes.OverdueInventoriesMechanics.Code
        },
        new()
        {
            ParentNumber = "1",
            Name = DeeplyLeveledSubTypes.LocalElectriciansWarehouse.Name,
            Nature = AccountNature.DebitNormal,
            Number = DeeplyLeveledSubTypes.LocalElectriciansWarehouse.Code
        },
        new()
        {
            ParentNumber = "1",
            Name = DeeplyLeveledSubTypes.OverdueInventoriesElectricians.Name,
            Nature = AccountNature.DebitNormal,
            Number = DeeplyLeveledSubTypes.OverdueInventoriesElectricians.Code
        },
        new()
        {
            ParentNumber = "1",
            Name = DeeplyLeveledSubTypes.OldRBInventories.Name,
            Nature = AccountNature.DebitNormal,
            Number = DeeplyLeveledSubTypes.OldRBInventories.Code
        },
        new()
        {
            ParentNumber = "1313", Name = LeveledSubTypes.WarehousesInventory.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.WarehousesInventory.Code
        },
        new()
        {
            ParentNumber = "13",
            Name = LeveledSubTypes.WarehousesInventoryDifferences.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.WarehousesInventoryDifferences.Code
        },
        new()
        {
            ParentNumber = "126", Name = LeveledSubTypes.AssetRegarding.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.AssetRegarding.Code
        },
        new()
        {
            ParentNumber = "248", Name = LeveledSubTypes.ForeignTourismInvestmentPlan.Name, Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.ForeignTourismInvestmentPlan.Code
        },
        new()
        {
            ParentNumber = "231", Name = LeveledSubTypes.CurrentAccountInSyrianPounds.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.CurrentAccountInSyrianPounds.Code
        },
        new()
        {
            ParentNumber = "3", Name = SubTypes.IncomeShown.Name, Number = SubTypes.IncomeShown.Code
        },
        new()
        {
            ParentNumber = "13", Name = SubTypes.CurrentAccounts.Name, Number = SubTypes.CurrentAccounts.Code,
            Note = "1"
        },
        new()
        {
            ParentNumber = "131", Name = LeveledSubTypes.ReceivableInvoices.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ReceivableInvoices.Code
        },
        new()
        {
            ParentNumber = "28", Name = LeveledSubTypes.ReceivableInvoices.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ReceivableInvoices.Code
        },
        new()
        {
            ParentNumber = "21", Name = SubTypes.CurrentLiabilities.Name, Number = SubTypes.CurrentLiabilities.Code
        },
        new()
        {
            ParentNumber = "13",
            Name = LeveledSubTypes.OtherSavingsAndBondAccounts.Name,
            Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.OtherSavingsAndBondAccounts.Code
        },
        new()
        {
            ParentNumber = "15",
            Name = LeveledSubTypes.AmortizationReserve.Name,
            Nature = AccountNature.CreditNormal,
            Number = LeveledSubTypes.AmortizationReserve.Code
        },
        new()
        {
            ParentNumber = "126", Name = LeveledSubTypes.ExportInventoriesAndTransits.Name, Nature = AccountNature.DebitNormal,
            Number = LeveledSubTypes.ExportInventoriesAndTransits.Code
        },
        new()
        {
            ParentNumber = "12", Name = SubTypes.Investments.Name, Number = SubTypes.Investments.Code
        },
        new()
        {
            ParentNumber = "2", Name = SubTypes.Capital.Name, Number = SubTypes.Capital.Code
        },
        new()
        {
            ParentNumber = "13", Name = SubTypes.ReceivableAccounts.Name, Number = SubTypes.ReceivableAccounts.Code
        },
        new()
        {
            ParentNumber = "2612", Name = SubTypes.ReservesAndProfits.Name, Number = SubTypes.ReservesAndProfits.Code
        }
    ];

    /// <summary>
    /// Maps each common role to the number of its non-transactional parent account, which is also
    /// used as a query prefix. Several roles share a prefix: Customers and Distributors both use
    /// "13213", and InventoryDifferences, InventoryConsume and InventoryLoss all use "3831211". As
    /// a result, those roles filter to the same accounts.
    /// </summary>
    protected readonly ReadOnlyDictionary<CommonAccountOption, string> FrequentlyUsedOptionsParentNumbers =
        new(new Dictionary<CommonAccountOption, string>
        {
            [CommonAccountOption.Cash] = "13411",
            [CommonAccountOption.CashDifferences] = "1326811",
            [CommonAccountOption.Capital] = "26112",

            [CommonAccountOption.COGS] = "3641",
            [CommonAccountOption.Customers] = "13213",
            [CommonAccountOption.Distributors] = "13213",

            [CommonAccountOption.GivenDiscount] = "353",

            [CommonAccountOption.Inventory] = "13171",
            [CommonAccountOption.InventoryDifferences] = "3831211",

            [CommonAccountOption.ReceivedDiscount] = "492",

            [CommonAccountOption.SalesRevenue] = "4213",

            [CommonAccountOption.Vendors] = "23213",

            [CommonAccountOption.InventoryConsume] = "3831211",
            [CommonAccountOption.InventoryLoss] = "3831211"
        });

/// <summary>
/// Default transactional leaf number for each role, written as the parent number, "/" and an index.
/// Cash, Customers, Distributors and Vendors have no entry, so indexing with them throws
/// KeyNotFoundException. InventoryConsume and InventoryLoss share "3831211/1", while
/// InventoryDifferences gets "3831211/2".
/// </summary>
protected readonly ReadOnlyDictionary<CommonAccountOption, string> FrequentlyUsedOptionsNumbers =
    new(new Dictionary<CommonAccountOption, string>
    {
        [CommonAccountOption.CashDifferences] = "1326811/1",
        [CommonAccountOption.Capital] = "26112/1",

        [CommonAccountOption.COGS] = "3641/1",

        [CommonAccountOption.GivenDiscount] = "353/1",

        [CommonAccountOption.Inventory] = "13171/1",
        [CommonAccountOption.InventoryDifferences] = "3831211/2",

        [CommonAccountOption.ReceivedDiscount] = "492/1",

        [CommonAccountOption.SalesRevenue] = "4213/1",

        [CommonAccountOption.InventoryConsume] = "3831211/1",
        [CommonAccountOption.InventoryLoss] = "3831211/1"
    });

/// <summary>
/// Completes synchronously and wraps each answer in a finished task. The rule is looked up by the
/// short CLR name of TTransaction, so a transaction class named SaleCash is checked against the
/// "SaleCash" rule.
/// </summary>
public override Task<bool> IsValidAccountForTransactionAsync<TTransaction>(
    TAccount account,
    CancellationToken cancellationToken = default)
{
    // Non-transactional accounts only group other accounts, so they are rejected before any rule
    // runs.
    if (!account.IsTransactional)
        return Task.FromResult(false);

    // Every rule calls StartsWith on Number, so a null number is rejected here before a rule can
    // read it.
    if (string.IsNullOrWhiteSpace(account.Number))
        return Task.FromResult(false);

    var currentTransactionName = typeof(TTransaction).Name;

    if (_compiledTransactionTypeValidationRules.TryGetValue(currentTransactionName,
            out var rule))
        return Task.FromResult(rule(account));

    // A transaction type with no entry in the table accepts any transactional account that has a
    // number.
    return Task.FromResult(true);
}

/// <summary>
/// Seeds the tree only once: if the business already has any account, nothing is added and an empty
/// array is returned. A second call therefore never duplicates the tree.
/// </summary>
public override async Task<TAccount[]> SeedAsync(Guid businessId, CancellationToken cancellationToken = default)
{
    if (await Repository.AnyAsync(new GetAccountsQuery<TAccount> { BusinessId = businessId },
            cancellationToken))
        return [];

    // The whole template is passed as one tree request. Resolving ParentNumber to stored parents
    // is left to the AddAsync overload that takes it.
    var accountTreeRequest = new AccountTreeRequest
    {
        Accounts = Accounts, BusinessId = businessId
    };

    return await AddAsync(accountTreeRequest, cancellationToken);
}

/// <summary>
/// Returns null when the parent is missing; it throws only for roles absent from
/// FrequentlyUsedOptionsParentNumbers. The lookup is an exact number match limited to
/// non-transactional accounts, so a transactional account with the same number is not returned.
/// </summary>
public override Task<TAccount?> TryFindFrequentlyUsedParentAccountAsync(
    Guid businessId,
    CommonAccountOption option,
    CancellationToken cancellationToken = default)
{
    if (!FrequentlyUsedOptionsParentNumbers.TryGetValue(option, out var number))
        throw new NotImplementedException($"Option {option} is not implemented.");

    return Repository.FindAsync(x => x.BusinessId == businessId && x.Number == number && x.IsTransactional == false,
        cancellationToken);
}

/// <summary>
/// Filtering comes first through GetQueryable, then sorting, then skipping. Skipping has to follow
/// sorting so that paging cuts a stable ordered sequence. Only the final query is executed by the
/// repository.
/// </summary>
public override Task<TAccount[]> GetAsync<TQuery>(TQuery query, CancellationToken cancellationToken = default)
{
    var queryable = GetQueryable(query);

    var sortedAccounts = query.GetSorted(queryable);
    var skippedAccounts = query.GetSkipped(sortedAccounts);

    return Repository.GetAsync(skippedAccounts, cancellationToken);
}

/// <summary>
/// Each filter adds another Where, so the conditions combine with AND. A query that sets
/// transaction types, an option and a transaction option returns only accounts that pass all three.
/// </summary>
public override IQueryable<TAccount> GetQueryable<TQuery>(TQuery query)
{
    // Get the base queryable from the repository
    var queryable = Repository.GetQueryable(query);

    // Apply transaction type filtering if specified
    queryable = FilterByTransactionType(queryable, query);

    // Apply option filtering if specified
    queryable = FilterByAccountOption(queryable, query);

    // Apply transaction option filtering if specified
    queryable = FilterByTransactionOption(queryable, query);

    return queryable;
}

/// <summary>
/// Unlike the other filters, this one does not require IsTransactional. An option prefix such as
/// "13171" therefore also returns the parent "13171" and any grouping accounts under it.
/// </summary>
protected virtual IQueryable<TAccount> FilterByAccountOption<TQuery>(IQueryable<TAccount> queryable, TQuery query)
    where TQuery : GetAccountsQuery<TAccount>
{
    if (!query.Option.HasValue)
        return queryable;

    if (FrequentlyUsedOptionsParentNumbers.TryGetValue(query.Option.Value, out var numPrefix))
        return queryable.Where(x => x.Number.StartsWith(numPrefix));

    // A role that is set but has no parent number, for example one added to the enum later, fails
    // loudly instead of returning unfiltered accounts.
    throw new NotImplementedException(
        $"Option {query.Option} is not implemented in {"IraqiChartOfAccounts"}.");
}

/// <summary>
/// Keeps only transactional accounts whose number fits the option. For example, TransactionOption
/// SaleCash gives the prefix "13411", which matches "13411/1" but not the parent "13411", since the
/// parent is non-transactional.
/// </summary>
protected virtual IQueryable<TAccount> FilterByTransactionOption<TQuery>(IQueryable<TAccount> queryable, TQuery query)
    where TQuery : GetAccountsQuery<TAccount>
{
    if (!query.TransactionOption.HasValue)
        return queryable;

    return queryable
        .Where(x => x.IsTransactional)
        .Where(GetAccountNumberPrefixExpression(query.TransactionOption.Value));
}

/// <summary>
/// Null and empty lists are treated alike and leave the query unfiltered. Type names with no rule
/// are dropped while the expression is built, and a list made only of unknown names matches
/// nothing.
/// </summary>
protected virtual IQueryable<TAccount> FilterByTransactionType<TQuery>(IQueryable<TAccount> queryable, TQuery query)
    where TQuery : GetAccountsQuery<TAccount>
{
    // This section may be overridden in derived classes to handle additional list provided in the derived IGetAccountsQuery
    if (query.TargetTransactionTypes is null || query.TargetTransactionTypes.Length == 0)
        return queryable;

    var expression = GetAccountTransactionValidityExpression(query.TargetTransactionTypes);

    return queryable
        .Where(x => x.IsTransactional)
        .Where(expression);
}

/// <summary>
/// Only the ten roles listed in the switch have a default leaf; Cash, Customers, Distributors and
/// Vendors throw. The search is an exact, transactional match, so "3641/1" for COGS does not match
/// "3641/10".
/// </summary>
public override Task<TAccount?> TryFindFrequentlyUsedAccountAsync(
    Guid businessId,
    CommonAccountOption option,
    CancellationToken cancellationToken = default)
{
    var number = option switch
    {
        CommonAccountOption.CashDifferences or
            CommonAccountOption.ReceivedDiscount or
            CommonAccountOption.InventoryDifferences or
            CommonAccountOption.SalesRevenue or CommonAccountOption.COGS or
            CommonAccountOption.Inventory or CommonAccountOption.GivenDiscount or
            CommonAccountOption.InventoryLoss or CommonAccountOption.InventoryConsume or
            CommonAccountOption.Capital => FrequentlyUsedOptionsNumbers[option],
        _ => throw new NotImplementedException($"Option {option} is not implemented.")
    };

    return Repository.FindAsync(x => x.BusinessId == businessId && x.Number == number && x.IsTransactional,
        cancellationToken);
}

/// <summary>
/// Get-or-create for a role's default leaf. If the leaf exists it is returned. Otherwise the parent
/// must already exist, which seeding provides, and a new leaf is created under it. For COGS, a
/// missing "3641/1" is created under the non-transactional "3641" and takes its nature.
/// </summary>
public override async Task<TAccount> FindFrequentlyUsedAccountAsync(
    Guid businessId,
    CommonAccountOption option,
    CancellationToken cancellationToken = default)
{
    // Roles without a default leaf throw inside this call, before any parent lookup or write
    // happens.
    var account = await TryFindFrequentlyUsedAccountAsync(businessId, option, cancellationToken);
    if (account is not null)
        return account;

    var parentAccount = await TryFindFrequentlyUsedParentAccountAsync(businessId, option, cancellationToken);
    // Parent must exist at this stage
    if (parentAccount is null)
        throw new InvalidOperationException($"Parent account for option {option} not found.");

    // The parent number and name come from the base class. Only the parent number's first digit is
    // used below, to set profit-center eligibility.
    var (parentNumber, name) = GetDefaultFrequentlyUsedAccountInformation(option);

    // The id is generated here and the nature is copied from the parent, so the leaf always keeps
    // its parent's debit or credit side. The parent-number prefixes "3" and "4" make the leaf
    // profit-center eligible; for example, "3641" gives true and "13171" gives false.
    account = new TAccount
    {
        BusinessId = businessId,
        Number = FrequentlyUsedOptionsNumbers[option],
        Name = name,

        IsTransactional = true,
        IsProfitCenterEligible = parentNumber.StartsWith('3') || parentNumber.StartsWith('4'),

        Id = AccountId.New(),
        ParentId = parentAccount.Id,
        Nature = parentAccount.Nature
    };

    // Calls the entity overload of AddAsync, not the request overload below, so the nature and
    // parent checks of the request path do not run here.
    await AddAsync(account, cancellationToken);
    return account;
}

/// <summary>
/// Validates a single add request, resolves its nature, and maps it onto a new entity. The request
/// object is changed in place, because Name and Nature are written back to it, so the caller sees
/// the trimmed name and the inherited nature.
/// </summary>
public override async Task<TAccount> AddAsync(
    AddAccountRequest addAccountRequest,
    CancellationToken cancellationToken = default)
{
    // Exactly one of Nature or ParentId must be given. Passing both throws, and so does passing
    // neither. A child always inherits its nature, so it cannot contradict its parent.
    if (addAccountRequest.Nature.HasValue == addAccountRequest.ParentId.HasValue)
        throw new InvalidDataException("Account must have either a parent or a nature");

    if (addAccountRequest.ParentId.HasValue)
    {
        // The parent is looked up by id only. It is not checked against BusinessId or against
        // IsTransactional.
        var parent = await Repository.FindAsync(addAccountRequest.ParentId.Value, cancellationToken);
        if (parent is null)
            throw new InvalidOperationException($"Parent account {addAccountRequest.ParentId} not found");
        // The inherited nature fills the slot the first check required to be empty for children.
        addAccountRequest.Nature = parent.Nature;
    }

    // Guards the Nature.Value read in the initializer below.
    if (addAccountRequest.Nature is null)
        throw new InvalidDataException("Account must have a nature");

    // Names are stored trimmed. A null Name would throw here, because nothing before this line
    // checks it.
    addAccountRequest.Name = addAccountRequest.Name.Trim();

    // A null Number becomes an empty string. Such an account is later rejected by
    // IsValidAccountForTransactionAsync and is matched by no prefix rule except
    // "OpeningBalanceNew".
    var account = new TAccount
    {
        Name = addAccountRequest.Name,
        Note = addAccountRequest.Note,

        Id = AccountId.New(),
        BusinessId = addAccountRequest.BusinessId,
        Nature = addAccountRequest.Nature.Value,
        Number = addAccountRequest.Number?.Trim() ?? "",

        IsTransactional = addAccountRequest.IsTransactional,
        IsProfitCenterEligible = addAccountRequest.IsProfitCenterEligible,
        ParentId = addAccountRequest.ParentId
    };

    // Runs after the base fields are set, so anything it writes to the account is what gets
    // stored.
    addAccountRequest.MapAdditionalProps(account);

    await AddAsync(account, cancellationToken);
    return account;
}

/// <summary>
/// Limits the summary to the roots "1" and "2", and the same normalization as the trial balance is
/// applied to them.
/// </summary>
public override async Task<BalanceSummaryResponse[]> GetBalanceSheetAsync(
    Guid businessId,
    GetBalanceSummaryQuery query,
    CancellationToken cancellationToken = default)
{
    var numbers = new[] { "1", "2" }; // Assets and Liabilities

    return await GetBalanceSummaryAsync(businessId, query, numbers, cancellationToken);
}

/// <summary>
/// Covers the root numbers "1" through "4". The seeded template creates roots only for "1" to "3".
/// </summary>
public override async Task<BalanceSummaryResponse[]> GetTrialBalanceAsync(
    Guid businessId,
    GetBalanceSummaryQuery query,
    CancellationToken cancellationToken = default)
{
    var numbers = new[] { "1", "2", "3", "4" }; // Assets, Liabilities, Expenses, Revenues

    return await GetBalanceSummaryAsync(businessId, query, numbers, cancellationToken);
}

/// <summary>
/// The repository totals debits and credits per row. Each row is then rewritten so that only one
/// side holds the net amount, and Balance becomes Debit minus Credit.
/// </summary>
protected virtual async Task<BalanceSummaryResponse[]> GetBalanceSummaryAsync(
    Guid businessId,
    GetBalanceSummaryQuery query,
    string[] numbers,
    CancellationToken cancellationToken = default)
{
    var result = await Repository.CalculateBalanceSummaryAsync(businessId, query, numbers, cancellationToken);

    // Worked cases. A DebitNormal row with debit 500 and credit 200 nets to 300, so Debit is 300,
    // Credit is 0 and Balance is 300. A DebitNormal row with 100 and 250 nets to -150, so Credit
    // is 150 and Balance is -150. A CreditNormal row with debit 100 and credit 400 nets to 300, so
    // Credit is 300 and Balance is -300. A zero net leaves both sides at 0.
    foreach (var balance in result)
    {
        // Determine if the account has debit or credit balance based on its nature
        var debitBalance = balance.Nature == nameof(AccountNature.DebitNormal)
            ? balance.Debit - balance.Credit
            : balance.Credit - balance.Debit;

        // Both totals are cleared before the net is written, so no raw total survives next to the
        // net figure.
        balance.Credit = 0;
        balance.Debit = 0;

        // Nature is compared as a string against the enum member's name. Any value other than
        // "DebitNormal" takes the credit-side branch.
        if (balance.Nature == nameof(AccountNature.DebitNormal))
        {
            if (debitBalance > 0)
                balance.Debit = debitBalance;
            else if (debitBalance < 0)
                balance.Credit = -debitBalance;
        }
        else
        {
            if (debitBalance > 0)
                balance.Credit = debitBalance;
            else if (debitBalance < 0)
                balance.Debit = -debitBalance;
        }

        // The sign of Balance follows the debit side, whatever the nature: positive means a net
        // debit and negative means a net credit.
        balance.Balance = balance.Debit - balance.Credit;
    }

    return result;
}

/// <summary>
/// Combines the rules for the given type names with OR and then adds an IsTransactional condition
/// with AND. For example, ["SaleCash", "SaleCustomer"] gives (starts with "13411" OR starts with
/// "13213") AND IsTransactional. Names with no rule are skipped, and if none match, the body is the
/// constant false, so nothing is returned.
/// </summary>
protected virtual Expression<Func<TAccount, bool>> GetAccountTransactionValidityExpression(
    IEnumerable<string> types)
{
    // A single parameter is shared by every invoked rule, so all rules test the same account. It
    // is typed as Account because the stored rules take Account; the lambda still binds it to
    // TAccount, since TAccount derives from Account.
    var accountParam = Expression.Parameter(typeof(Account), "account");
    Expression? expressionBody = null;

    foreach (var type in types)
        if (TransactionTypeValidationRules.TryGetValue(type, out var rule))
        {
            // Each stored lambda is invoked on the shared parameter rather than having its body
            // copied. This keeps the rules themselves unchanged.
            var invocation = Expression.Invoke(rule, accountParam);

            // OrElse short-circuits, so later rules are evaluated only when earlier ones fail.
            expressionBody = expressionBody is null ? invocation : Expression.OrElse(expressionBody, invocation);
        }

    if (expressionBody is null)
        expressionBody = Expression.Constant(false);

    // Reads the property by name from Account, so a rename of IsTransactional is followed by
    // nameof at compile time.
    var typeExpression = Expression.Property(accountParam, nameof(Account.IsTransactional));
    expressionBody = Expression.AndAlso(expressionBody, typeExpression);

    return Expression.Lambda<Func<TAccount, bool>>(expressionBody, accountParam);
}

/// <summary>
/// Only IsTransactional and IsProfitCenterEligible are protected against change. The number, name,
/// parent and nature are passed through as given. An unknown id throws instead of inserting a new
/// account.
/// </summary>
public override async Task UpdateAsync(TAccount account, CancellationToken cancellationToken = default)
{
    var existingAccount = await Repository.FindAsync(account.Id, cancellationToken);
    if (existingAccount is null)
        throw new InvalidOperationException($"Account with ID {account.Id} not found.");

    if (existingAccount.IsTransactional != account.IsTransactional)
        throw new InvalidOperationException("Cannot change the IsTransactional property of an account.");

    if (existingAccount.IsProfitCenterEligible != account.IsProfitCenterEligible)
        throw new InvalidOperationException("Cannot change the IsProfitCenterEligible property of an account.");

    await Repository.UpdateAsync(account, cancellationToken);
}

// This method is a case-specific logic - so provide your own if you need it during usage
protected virtual Expression<Func<TAccount, bool>> GetAccountNumberPrefixExpression(TransactionAccountOption option)
{
    // Payee and payer options accept any number starting with "1" or "2". This matches the
    // "PaymentPayee" and "ReceiptPayer" rules, but unlike most options it cannot be written as one
    // prefix.
    if (option == TransactionAccountOption.PaymentPayee)
        return x => x.Number.StartsWith("1") || x.Number.StartsWith("2");
    if (option == TransactionAccountOption.ReceiptPayer)
        return x => x.Number.StartsWith("1") || x.Number.StartsWith("2");

    // Most options reuse the parent-number table so that they follow the same prefixes as the role
    // filters. For example, SaleRevenue resolves through SalesRevenue to "4213". OpeningBalanceNew
    // yields null, which means no restriction, and any option not listed throws.
    var numPrefix = option switch
    {
        TransactionAccountOption.BuyCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.BuyDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount],
        TransactionAccountOption.BuyInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
        TransactionAccountOption.BuyVendor => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Vendors],

        TransactionAccountOption.ReturnBuyCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.ReturnBuyDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption
            .ReceivedDiscount],
        TransactionAccountOption.ReturnBuyInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
        TransactionAccountOption.ReturnBuyVendor => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Vendors],

        TransactionAccountOption.CashTransferAccountFrom => "18",
        TransactionAccountOption.CashTransferAccountTo => "18",

        TransactionAccountOption.OpeningBalanceCaptial => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Capital],
        TransactionAccountOption.OpeningBalanceNew => null,

        TransactionAccountOption.ExpenseCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.ExpenseExpense => "3",

        TransactionAccountOption.PaymentCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.PaymentDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.ReceivedDiscount],

        TransactionAccountOption.ReceiptCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.ReceiptDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],

        TransactionAccountOption.SaleCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.SaleCOGS => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.COGS],
        TransactionAccountOption.SaleCustomer => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Customers],
        TransactionAccountOption.SaleDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],
        TransactionAccountOption.SaleInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
        TransactionAccountOption.SaleRevenue => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.SalesRevenue],

        TransactionAccountOption.ReturnSaleCash => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Cash],
        TransactionAccountOption.ReturnSaleCustomer => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Customers],
        TransactionAccountOption.ReturnSaleDiscount => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.GivenDiscount],
        TransactionAccountOption.ReturnSaleInventory => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.Inventory],
        TransactionAccountOption.ReturnSaleRevenue => FrequentlyUsedOptionsParentNumbers[CommonAccountOption.SalesRevenue],

        _ => throw new NotImplementedException($"Option {option} is not implemented.")
    };

    // Only OpeningBalanceNew reaches this branch, because every other case either returns a prefix
    // or throws.
    if (numPrefix is null)
        return x => true; // Allow all accounts if no specific number is set

    // The prefix is captured in the expression and applied as a StartsWith test. For example,
    // "13171" matches "13171/1" and "131710".
    return x => x.Number.StartsWith(numPrefix);
}
}
