/*
 * Exercises the account chart through a TestLedger, which supplies Chart, Journal, Accounts, Store
 * and a BusinessId. Tests seed the chart or add accounts, post transactions through Post, then
 * compare returned values with the rows in Store.Accounts, so a failing call can be shown to have
 * stored nothing. The cases cover seeding, adding single accounts and trees, numbering, filtering
 * and paging, default child accounts, updates, entry paging and balance summaries.
 * TestLedger(iraqiChart: false) builds a different chart setup, and several tests check where its
 * rules differ from the default one.
 */
using ProjectLegolas.Accounts.Data;
using ProjectLegolas.Accounts.Dtos;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using static ProjectLegolas.Journal.Entities.JournalEntryType;

namespace ProjectLegolas.Tests;

public class AccountsTests
{
    /// <summary>
    /// Builds one manual transaction from (number, side, amount, currency) lines, looking up each
    /// account by number, and appends it through the journal; every call in this file pairs a debit
    /// with an equal credit.
    /// </summary>
    private static async Task Post(TestLedger l, params (string Number, JournalEntryType Type, decimal Amount, string Currency)[] lines)
    {
        var entries = new List<JournalEntryRequest>();
        foreach (var x in lines)
            entries.Add(new() { AccountId = (await l.AccountAsync(x.Number)).Id, Type = x.Type, Money = new(x.Currency, x.Amount) });
        await l.Journal.AppendAsync(Transaction.Create<ManualTransaction, ManualRequest>(
            new ManualRequest { BusinessId = l.BusinessId, Entries = [.. entries] }));
    }

    /// <summary>
    /// Shorthand for AddAccountRequest: number, parent and nature default to null, so each case
    /// sets only what it tests; accounts are transactional and not profit-centre eligible unless
    /// asked.
    /// </summary>
    private static AddAccountRequest Req(TestLedger l, string name, string? number = null, AccountId? parent = null,
        AccountNature? nature = null, bool transactional = true, bool pce = false) => new()
    {
        BusinessId = l.BusinessId, Name = name, Number = number, ParentId = parent, Nature = nature,
        IsTransactional = transactional, IsProfitCenterEligible = pce
    };

    /// <summary>
    /// Fetches a seeded account by its exact number through the chart query; First throws if no
    /// account has that number.
    /// </summary>
    private static async Task<Account> Seeded(TestLedger l, string number) =>
        (await l.Chart.GetAsync(new GetAccountsQuery<Account> { BusinessId = l.BusinessId, Numbers = [number] })).First();

    /// <summary>
    /// Seeding a second time returns nothing and leaves the count unchanged. Each seeded id is
    /// mapped to its position in the result, so a parent's position below its child's proves
    /// parents are stored first. 26141 ends credit-normal and eligible, while its parent 2614 is
    /// not transactional.
    /// </summary>
    [Fact]
    public async Task SeedAsync_stores_the_tree_once_parents_first_with_inherited_nature()
    {
        var l = new TestLedger();
        var seeded = await l.Chart.SeedAsync(l.BusinessId);
        var index = seeded.Select((a, i) => (a.Id, i)).ToDictionary(x => x.Id, x => x.i);
        var cash = await l.AccountAsync("18111");
        var vendor = await l.AccountAsync("26141");
        var vendors = await l.Chart.FindAsync(vendor.ParentId!.Value);

        Assert.Equal(seeded.Length, l.Store.Accounts.Count);
        Assert.All(seeded.Where(a => a.ParentId.HasValue), a => Assert.True(index[a.ParentId!.Value] < index[a.Id]));
        Assert.Equal(AccountNature.DebitNormal, cash.Nature);
        Assert.Equal((AccountNature.CreditNormal, true), (vendor.Nature, vendor.IsProfitCenterEligible));
        Assert.Equal(("2614", false), (vendors.Number, vendors.IsTransactional));
        Assert.Empty(await l.Chart.SeedAsync(l.BusinessId));
        Assert.Equal(seeded.Length, l.Store.Accounts.Count);
    }

    [Fact]
    public async Task AddAsync_tree_flattens_depth_first_children_take_parent_nature_and_only_into_an_empty_business()
    {
        var l = new TestLedger(iraqiChart: false);
        // Each node is numbered by its own name and asks for CreditNormal and eligibility, so the
        // assertions can show that children take the root's nature instead.
        AccountTreeRequest.AddAccountRequest N(string name, params AccountTreeRequest.AddAccountRequest[] kids) =>
            new() { Name = name, Number = name, Nature = AccountNature.CreditNormal, IsProfitCenterEligible = true, Accounts = kids };
        // Tree A with children B (which has D) and C; flattening depth-first gives A, B, D, C with
        // parents null, A, B, A.
        var root = N("A", N("B", N("D")), N("C"));
        root.Nature = AccountNature.DebitNormal;
        var added = await l.Chart.AddAsync(new AccountTreeRequest { BusinessId = l.BusinessId, Accounts = [root] });

        Assert.Equal(["A", "B", "D", "C"], added.Select(x => x.Number));
        Assert.Equal<AccountId?>([null, added[0].Id, added[1].Id, added[0].Id], added.Select(x => x.ParentId));
        Assert.All(added, x => Assert.Equal((AccountNature.DebitNormal, true, l.BusinessId), (x.Nature, x.IsProfitCenterEligible, x.BusinessId)));
        // An empty tree returns nothing, while a non-empty tree into a business that already holds
        // accounts throws, and the count stays at the 4 first added.
        Assert.Empty(await l.Chart.AddAsync(new AccountTreeRequest { BusinessId = l.BusinessId, Accounts = [] }));
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            l.Chart.AddAsync(new AccountTreeRequest { BusinessId = l.BusinessId, Accounts = [N("E")] }));
        Assert.Equal(4, l.Store.Accounts.Count);
    }

    /// <summary>
    /// A child request without a number takes the parent's number plus "/n": the first child of 59
    /// is 59/1 and the next 59/2; its name is trimmed and its nature copied from the parent.
    /// </summary>
    [Fact]
    public async Task AddAsync_request_child_takes_parent_nature_trimmed_name_and_next_number()
    {
        var l = new TestLedger();
        var parent = await l.Chart.AddAsync(Req(l, "Parent", "59", nature: AccountNature.DebitNormal, transactional: false));
        var first = await l.Chart.AddAsync(Req(l, "  Petty cash ", parent: parent.Id));
        var second = await l.Chart.AddAsync(Req(l, "Till", parent: parent.Id));

        Assert.Equal(("Petty cash", "59/1", AccountNature.DebitNormal, parent.Id), (first.Name, first.Number, first.Nature, first.ParentId));
        Assert.Equal("59/2", second.Number);
        Assert.Equal(first.Id, (await l.AccountAsync("59/1")).Id);
    }

    /// <summary>
    /// Cases: transactional 3901 and 4901 become eligible without asking; 1901 asks for eligibility
    /// and is refused it; non-transactional 3902 stays ineligible.
    /// </summary>
    [Theory]
    [InlineData("3901", true, false, true)]
    [InlineData("4901", true, false, true)]
    [InlineData("1901", true, true, false)]
    [InlineData("3902", false, false, false)]
    public async Task AddAsync_derives_profit_centre_eligibility_from_number_and_transactional(
        string number, bool transactional, bool requested, bool expected)
    {
        var l = new TestLedger();
        var account = await l.Chart.AddAsync(Req(l, "X", number, nature: AccountNature.DebitNormal, transactional: transactional, pce: requested));
        Assert.Equal(expected, account.IsProfitCenterEligible);
    }

    /// <summary>
    /// Each bad request throws, and the count check afterwards proves none was stored.
    /// </summary>
    [Fact]
    public async Task AddAsync_rejects_bad_requests_and_stores_nothing()
    {
        var l = await TestLedger.SeededAsync();
        var cash = await l.AccountAsync("18111");
        var inventory = await Seeded(l, "1371");
        await l.Chart.AddAsync(Req(l, "Petty", "77", nature: AccountNature.DebitNormal));
        var count = l.Store.Accounts.Count;
        async Task<string> Fails<T>(AddAccountRequest r) where T : Exception =>
            (await Assert.ThrowsAsync<T>(() => l.Chart.AddAsync(r))).Message;

        // Both a parent and a nature, or neither of them, give InvalidDataException.
        await Fails<InvalidDataException>(Req(l, "Both", "78", cash.Id, AccountNature.DebitNormal));
        await Fails<InvalidDataException>(Req(l, "Neither", "78"));
        Assert.Contains("not found", await Fails<InvalidOperationException>(Req(l, "Orphan", "78", AccountId.New())));
        // " PETTY " clashes with the stored "Petty", so names are compared after trimming and
        // without regard to case.
        Assert.Contains("already exists", await Fails<InvalidOperationException>(Req(l, " PETTY ", "78", nature: AccountNature.DebitNormal)));
        Assert.Contains("profit center", await Fails<InvalidOperationException>(
            Req(l, "Pce", "3901", nature: AccountNature.DebitNormal, transactional: false, pce: true)));
        Assert.Equal("Account number is required", await Fails<InvalidOperationException>(Req(l, "Root", nature: AccountNature.DebitNormal)));
        // Under seeded 1371 no child number can be made, so the request fails.
        Assert.Equal("Invalid account number.", await Fails<InvalidOperationException>(Req(l, "Under 1371", parent: inventory.Id)));
        Assert.Equal(count, l.Store.Accounts.Count);
    }

    /// <summary>
    /// In the default chart a deleted account frees its name ("old" is accepted) but can no longer
    /// be found as a parent. In the basic chart a request matching a deleted name throws a message
    /// starting DELETED, while adding an Account object directly with that name succeeds.
    /// </summary>
    [Fact]
    public async Task Soft_deleted_accounts_free_their_name_except_in_the_base_request_overload()
    {
        var iraqi = new TestLedger();
        var gone = await iraqi.Chart.AddAsync(Req(iraqi, "Old", "70", nature: AccountNature.DebitNormal, transactional: false));
        await iraqi.Chart.DeleteAsync(gone);
        Assert.Equal("old", (await iraqi.Chart.AddAsync(Req(iraqi, "old", "71", nature: AccountNature.DebitNormal))).Name);
        Assert.Contains("not found", (await Assert.ThrowsAsync<InvalidOperationException>(() =>
            iraqi.Chart.AddAsync(Req(iraqi, "Child", "70/1", gone.Id)))).Message);

        var basic = new TestLedger(iraqiChart: false);
        var old = await basic.Chart.AddAsync(Req(basic, "Old", "70", nature: AccountNature.DebitNormal, pce: true));
        Assert.True(old.IsProfitCenterEligible);
        await basic.Chart.DeleteAsync(old);
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            basic.Chart.AddAsync(Req(basic, " OLD", "71", nature: AccountNature.DebitNormal)));
        Assert.StartsWith("DELETED", ex.Message);
        await basic.Chart.AddAsync(new Account { Id = AccountId.New(), BusinessId = basic.BusinessId, Name = "old", Number = "71" });
        Assert.Equal("old", (await basic.Chart.GetAsync(new GetAccountsQuery<Account> { Numbers = ["71"] })).Single().Name);
    }

    /// <summary>
    /// TargetTransactionTypes keeps accounts usable by any listed type: both 26 and 421 numbers
    /// appear, an unknown name adds nothing, and non-transactional 2614 is left out. Option Vendors
    /// instead returns the 2614 subtree with its parent included.
    /// </summary>
    [Fact]
    public async Task GetAsync_filters_by_transaction_types_and_account_option()
    {
        var l = await TestLedger.SeededAsync();
        // Fixes business and a limit of 100 and sorts the numbers ordinally, so comparisons do not
        // depend on the order the query returns.
        async Task<string[]> Numbers(GetAccountsQuery<Account> q)
        {
            q.BusinessId = l.BusinessId;
            q.Limit = 100;
            return (await l.Chart.GetAsync(q)).Select(x => x.Number).Order(StringComparer.Ordinal).ToArray();
        }

        var either = await Numbers(new() { TargetTransactionTypes = ["IHasMoneyRetailRevenue", "IHasMoneyVendorPayment", "Unknown"] });
        Assert.Contains("26141", either);
        Assert.Contains("42111", either);
        Assert.DoesNotContain("2614", either);
        Assert.All(either, n => Assert.True(n.StartsWith("26") || n.StartsWith("421")));
        Assert.Empty(await Numbers(new() { TargetTransactionTypes = ["Unknown"] }));
        Assert.Equal(["2614", "26141", "26142", "26143"], await Numbers(new() { Option = CommonAccountOption.Vendors }));
    }

    /// <summary>
    /// Each row names an account the option includes and one it excludes; both are requested
    /// through Numbers, and every result must be transactional.
    /// </summary>
    [Theory]
    [InlineData(TransactionAccountOption.PaymentPayee, "26141", "42111")]
    [InlineData(TransactionAccountOption.ExpenseExpense, "354", "18111")]
    [InlineData(TransactionAccountOption.CashTransferAccountTo, "18111", "26141")]
    [InlineData(TransactionAccountOption.BuyVendor, "26141", "18411")]
    [InlineData(TransactionAccountOption.SaleRevenue, "42111", "424")]
    [InlineData(TransactionAccountOption.SaleCustomer, "18411", "18111")]
    [InlineData(TransactionAccountOption.OpeningBalanceNew, "18111", "1371")]
    public async Task GetAsync_by_transaction_option_returns_transactional_accounts_in_its_range(
        TransactionAccountOption option, string included, string excluded)
    {
        var l = await TestLedger.SeededAsync();
        var found = await l.Chart.GetAsync(option, new GetAccountsQuery<Account> { BusinessId = l.BusinessId, Numbers = [included, excluded] });

        Assert.Contains(found, x => x.Number == included);
        Assert.DoesNotContain(found, x => x.Number == excluded);
        Assert.All(found, x => Assert.True(x.IsTransactional));
    }

    /// <summary>
    /// A Limit of 150 yields 25 rows while 100 is honoured, so Offset 160 returns all remaining
    /// total - 160 rows. Sort "-number" orders as strings, descending: 354, 26141, 18111. An
    /// unknown sort throws InvalidOperationException, and CurrencyExchangeSource throws
    /// NotImplementedException.
    /// </summary>
    [Fact]
    public async Task GetAsync_pages_sorts_and_rejects_what_it_cannot_apply()
    {
        var l = new TestLedger();
        var total = (await l.Chart.SeedAsync(l.BusinessId)).Length;
        Task<Account[]> Get(GetAccountsQuery<Account> q) { q.BusinessId = l.BusinessId; return l.Chart.GetAsync(q); }

        Assert.Equal(25, (await Get(new() { Limit = 150 })).Length);
        Assert.Equal(total - 160, (await Get(new() { Limit = 100, Offset = 160 })).Length);
        Assert.Equal(["354", "26141", "18111"], (await Get(new() { Numbers = ["18111", "354", "26141"], Sort = "-number" })).Select(x => x.Number));
        await Assert.ThrowsAsync<InvalidOperationException>(() => Get(new() { Sort = "bogus" }));
        await Assert.ThrowsAsync<NotImplementedException>(() => Get(new() { TransactionOption = TransactionAccountOption.CurrencyExchangeSource }));
    }

    /// <summary>
    /// COGS first creates 3511/1 under non-transactional 3511, transactional, eligible and with the
    /// parent's nature; asking again returns the same id, so the count grows by one. Numbers follow
    /// the option, not creation order: inventory differences, made first, is 16651/2 and cash
    /// differences 16651/1, bringing the count to before + 3.
    /// </summary>
    [Fact]
    public async Task FindFrequentlyUsedAccountAsync_creates_the_default_child_once()
    {
        var l = await TestLedger.SeededAsync();
        var before = l.Store.Accounts.Count;
        var cogs = await l.Chart.FindFrequentlyUsedAccountAsync(l.BusinessId, CommonAccountOption.COGS);
        var parent = await l.Chart.FindAsync(cogs.ParentId!.Value);

        Assert.Equal(("3511/1", true, true), (cogs.Number, cogs.IsTransactional, cogs.IsProfitCenterEligible));
        Assert.Equal(("3511", false, parent.Nature), (parent.Number, parent.IsTransactional, cogs.Nature));
        Assert.Equal(cogs.Id, (await l.Chart.FindFrequentlyUsedAccountAsync(l.BusinessId, CommonAccountOption.COGS)).Id);
        Assert.Equal(before + 1, l.Store.Accounts.Count);
        var inventoryDifferences = await l.Chart.FindFrequentlyUsedAccountAsync(l.BusinessId, CommonAccountOption.InventoryDifferences);
        Assert.Equal(inventoryDifferences.Id, (await l.Chart.FindFrequentlyUsedAccountAsync(l.BusinessId, CommonAccountOption.InventoryDifferences)).Id);
        Assert.Equal(("16651/2", "16651/1"), (inventoryDifferences.Number,
            (await l.Chart.FindFrequentlyUsedAccountAsync(l.BusinessId, CommonAccountOption.CashDifferences)).Number));
        Assert.Equal(before + 3, l.Store.Accounts.Count);
        // Cash throws NotImplementedException; an unknown business and the basic chart throw
        // InvalidOperationException.
        await Assert.ThrowsAsync<NotImplementedException>(() => l.Chart.FindFrequentlyUsedAccountAsync(l.BusinessId, CommonAccountOption.Cash));
        await Assert.ThrowsAsync<InvalidOperationException>(() => l.Chart.FindFrequentlyUsedAccountAsync(Guid.NewGuid(), CommonAccountOption.COGS));
        var basic = new TestLedger(iraqiChart: false);
        await Assert.ThrowsAsync<InvalidOperationException>(() => basic.Chart.FindFrequentlyUsedAccountAsync(basic.BusinessId, CommonAccountOption.COGS));
    }

    /// <summary>
    /// Cash 18111 passes and seeded 1371 is refused; an account with a blank number is refused in
    /// the default chart but accepted in the basic one.
    /// </summary>
    [Fact]
    public async Task IsValidAccountForTransactionAsync_needs_a_transactional_account_with_a_number()
    {
        var l = await TestLedger.SeededAsync();
        var blank = new Account { IsTransactional = true, Number = " " };

        Assert.True(await l.Chart.IsValidAccountForTransactionAsync<ExpenseTransaction>(await l.AccountAsync("18111")));
        Assert.False(await l.Chart.IsValidAccountForTransactionAsync<ExpenseTransaction>(await Seeded(l, "1371")));
        Assert.False(await l.Chart.IsValidAccountForTransactionAsync<ExpenseTransaction>(blank));
        Assert.True(await new TestLedger(iraqiChart: false).Chart.IsValidAccountForTransactionAsync<ExpenseTransaction>(blank));
    }

    /// <summary>
    /// Posting 1, 2 and 3 USD gives cash three debit entries; limit 2 returns 1 and 2, and passing
    /// the last of those ids as idGt returns only 3.
    /// </summary>
    [Fact]
    public async Task GetEntriesAsync_pages_an_accounts_entries_by_id()
    {
        var l = await TestLedger.SeededAsync();
        foreach (var amount in new[] { 1m, 2m, 3m })
            await Post(l, ("18111", Debit, amount, "USD"), ("211", Credit, amount, "USD"));
        var cash = await l.AccountAsync("18111");

        var first = await l.Chart.GetEntriesAsync(cash.Id, limit: 2);
        var rest = await l.Chart.GetEntriesAsync(cash.Id, first[^1].Id);

        Assert.Equal([1m, 2m], first.Select(x => x.Money.Amount.Value));
        Assert.Equal([3m], rest.Select(x => x.Money.Amount.Value));
    }

    [Fact]
    public async Task UpdateAsync_saves_edits_but_refuses_to_change_fixed_flags()
    {
        var l = await TestLedger.SeededAsync();
        var cash = await l.AccountAsync("18111");
        // Clones cash's fields into a new object, so each change is tried alone against the
        // unchanged stored account.
        Account Copy(Action<Account> change)
        {
            var a = new Account
            {
                Id = cash.Id, BusinessId = cash.BusinessId, ParentId = cash.ParentId, Name = cash.Name, Number = cash.Number,
                Nature = cash.Nature, IsTransactional = cash.IsTransactional, IsProfitCenterEligible = cash.IsProfitCenterEligible
            };
            change(a);
            return a;
        }

        await Assert.ThrowsAsync<InvalidOperationException>(() => l.Chart.UpdateAsync(Copy(a => a.IsTransactional = false)));
        await Assert.ThrowsAsync<InvalidOperationException>(() => l.Chart.UpdateAsync(Copy(a => a.IsProfitCenterEligible = true)));
        await Assert.ThrowsAsync<InvalidOperationException>(() => l.Chart.UpdateAsync(Copy(a => a.Id = AccountId.New())));
        // Assert.Same shows the rejected updates left the stored instance in place; the name
        // change then replaces it.
        Assert.Same(cash, await l.AccountAsync("18111"));
        await l.Chart.UpdateAsync(Copy(a => a.Name = "Till"));
        Assert.Equal("Till", (await l.AccountAsync("18111")).Name);
    }

    /// <summary>
    /// Cash 18111 gets debits of 500 and 50 and a credit of 200, shown as one row of debit 350,
    /// credit 0; 18112 nets credit 50, 211 credit 500 and 354 debit 200. Balance is debit minus
    /// credit, so credit-side rows are negative. The balance sheet keeps numbers starting with 1 or
    /// 2 and drops 354.
    /// </summary>
    [Fact]
    public async Task Trial_balance_nets_each_row_to_one_side_and_balance_sheet_keeps_only_1_and_2()
    {
        var l = await TestLedger.SeededAsync();
        await Post(l, ("18111", Debit, 500m, "USD"), ("211", Credit, 500m, "USD"));
        await Post(l, ("354", Debit, 200m, "USD"), ("18111", Credit, 200m, "USD"));
        await Post(l, ("18111", Debit, 50m, "USD"), ("18112", Credit, 50m, "USD"));
        var trial = await l.Chart.GetTrialBalanceAsync(l.BusinessId, new GetBalanceSummaryQuery());
        var sheet = await l.Chart.GetBalanceSheetAsync(l.BusinessId, new GetBalanceSummaryQuery());

        Assert.Equal([("18111", 350m, 0m, 350m), ("18112", 0m, 50m, -50m), ("211", 0m, 500m, -500m), ("354", 200m, 0m, 200m)],
            trial.Select(r => (r.Number, r.Debit, r.Credit, r.Balance)));
        Assert.Equal(["18111", "18112", "211"], sheet.Select(r => r.Number));
    }

    /// <summary>
    /// With 60/1 and 60/9 under 60, standard numbering gives 60/2 to 60/4 rather than numbers after
    /// 9, and 60/9/2 under group 60/9. Serialized numbering under 62 follows existing child 7 with
    /// 8, 9 and 10, and gives "1" under a parent with no children. A null parent yields nothing,
    /// and a business that does not match throws.
    /// </summary>
    [Fact]
    public async Task Number_generators_continue_after_the_last_child()
    {
        var l = new TestLedger(iraqiChart: false);
        var parent = await l.Chart.AddAsync(Req(l, "P", "60", nature: AccountNature.DebitNormal, transactional: false));
        var serial = await l.Chart.AddAsync(Req(l, "S", "62", nature: AccountNature.DebitNormal, transactional: false));
        await l.Chart.AddAsync(Req(l, "C1", parent: parent.Id));
        await l.Chart.AddAsync(Req(l, "S7", "7", serial.Id));
        var group = await l.Chart.AddAsync(Req(l, "G", "60/9", parent.Id, transactional: false));
        Assert.Equal("60/9/1", (await l.Chart.AddAsync(Req(l, "G1", parent: group.Id))).Number);
        var standard = new StandardAccountNumberGenerator<Account>(l.Accounts);
        var serialized = new SerializedAccountNumberGenerator<Account>(l.Accounts);

        Assert.Equal(["60/2", "60/3", "60/4"], await standard.GenerateAsync(parent.Id, l.BusinessId, 3));
        Assert.Equal(["60/9/2"], await standard.GenerateAsync(group.Id, l.BusinessId, 1));
        Assert.Empty(await standard.GenerateAsync(null, l.BusinessId, 3));
        await Assert.ThrowsAsync<InvalidOperationException>(() => standard.GenerateAsync(serial.Id, Guid.NewGuid(), 1));
        Assert.Equal(["8", "9", "10"], await serialized.GenerateAsync(serial.Id, l.BusinessId, 3));
        Assert.Equal("1", await serialized.GenerateAsync(new Account { BusinessId = l.BusinessId, ParentId = AccountId.New() }));
    }

    /// <summary>
    /// Each child is stored before the next number is asked for; the ids are Ulids stamped one
    /// second apart so later children sort later, and the numbers run 1, 2, 3.
    /// </summary>
    [Fact]
    public async Task Serialized_numbers_in_a_row_follow_the_latest_child()
    {
        var l = new TestLedger(iraqiChart: false);
        var parent = await l.Chart.AddAsync(Req(l, "S", "62", nature: AccountNature.DebitNormal, transactional: false));
        var serialized = new SerializedAccountNumberGenerator<Account>(l.Accounts);
        var numbers = new List<string>();
        for (var i = 1; i <= 3; i++)
        {
            var child = new Account
            {
                Id = AccountId.From(Ulid.NewUlid(DateTimeOffset.UtcNow.AddSeconds(i))), BusinessId = l.BusinessId, ParentId = parent.Id
            };
            child.Number = await serialized.GenerateAsync(child);
            await l.Accounts.AddAsync(child);
            numbers.Add(child.Number);
        }

        Assert.Equal(["1", "2", "3"], numbers);
    }
}
