/*
 * Integration tests for the journal, run against a seeded TestLedger that supplies the chart of
 * accounts, profit centres, a store and the Journal service. Transactions are built with
 * Transaction.Create from request objects and passed to AppendAsync or TryAppendAsync. These
 * validate the transaction, number it and apply its entries to the loaded Account objects, so the
 * tests read balances straight off those objects. Further tests cover reading, updating, deleting
 * and reverting, statements with a carried-forward balance, and the obsolete generic Journal type.
 */
using Microsoft.Extensions.DependencyInjection;
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Data;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;
using ProjectLegolas.ProfitCenters.Dtos;

namespace ProjectLegolas.Tests;

public class JournalTests
{
    /// <summary>
    /// Reference day. The Receipt helper offsets each receipt's timestamp from it by whole days, so
    /// statement and filter tests can order and cut entries by day.
    /// </summary>
    private static readonly DateTimeOffset Day1 = new(2026, 1, 1, 0, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// Builds a receipt from payer into cash in IQD. The note embeds the amount, which the
    /// statement and search tests read back.
    /// </summary>
    private static ReceiptTransaction Receipt(TestLedger ledger, Account cash, Account payer, decimal amount, int day = 1) =>
        Transaction.Create<ReceiptTransaction, ReceiptRequest>(new ReceiptRequest
        {
            BusinessId = ledger.BusinessId, CashAccountId = cash.Id, PayerAccountId = payer.Id,
            Money = new MoneyDto("IQD", amount), Timestamp = Day1.AddDays(day - 1), Note = $"receipt {amount}"
        });

    /// <summary>
    /// Builds a transfer with no timestamp or note. It is used mostly to trigger validation
    /// failures.
    /// </summary>
    private static CashTransferTransaction Transfer(TestLedger ledger, Account from, Account to, decimal amount) =>
        Transaction.Create<CashTransferTransaction, CashTransferRequest>(new CashTransferRequest
        {
            BusinessId = ledger.BusinessId, FromAccountId = from.Id, ToAccountId = to.Id, Money = new MoneyDto("IQD", amount)
        });

    /// <summary>
    /// Net of the account's single IQD balance. Single throws if the account has no IQD balance.
    /// </summary>
    private static decimal Net(Account account) => account.Balances.Single(x => x.Currency.Value == "IQD").Net;

    [Fact]
    public async Task AppendAsync_stores_numbers_and_applies_balances()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");

        // Flushes the seeding changes first, so the count returned at the end covers only what the
        // append staged.
        await ledger.Journal.SaveChangesAsync();
        var receipt = Receipt(ledger, cash, customer, 100m);
        await ledger.Journal.AppendAsync(receipt);

        // With no number preset, the first transaction appended to a fresh ledger is numbered "1".
        Assert.Equal("1", receipt.Number);
        Assert.Same(receipt, await ledger.Journal.GetTransactionAsync<ReceiptTransaction>(receipt.Id));
        Assert.Equal(2, (await ledger.Journal.GetEntriesAsync(receipt.Id)).Length);
        Assert.Equal(AccountNature.DebitNormal, cash.Nature);
        // The receipt debits cash and credits the customer by 100, so each reports 100 on its own
        // side.
        Assert.Equal((Amount.From(100m), JournalEntryType.Debit), cash.GetBalanceAndState(Currency.From("IQD")));
        Assert.Equal((Amount.From(100m), JournalEntryType.Credit), customer.GetBalanceAndState(Currency.From("IQD")));
        // AppendAsync leaves its changes pending, and saving them is expected to report five
        // changes.
        Assert.Equal(5, await ledger.Journal.SaveChangesAsync());
    }

    [Fact]
    public async Task TryAppendAsync_refuses_bad_transactions_with_their_code()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var parent = (await ledger.Chart.GetAsync(new Accounts.Dtos.GetAccountsQuery<Account>
            { BusinessId = ledger.BusinessId, Numbers = ["1371"] })).Single();
        // This account is added under a new random business id, so any transfer to it crosses
        // businesses.
        var strangerCash = await ledger.Chart.AddAsync(new Accounts.Dtos.AddAccountRequest
            { Name = "Other business cash", Nature = AccountNature.DebitNormal, BusinessId = Guid.NewGuid(), Number = "18999" });

        // A single debit of 5 with no matching credit, so the entries don't balance.
        var unbalanced = Transaction.Create<ManualTransaction, ManualRequest>(new ManualRequest
        {
            BusinessId = ledger.BusinessId,
            Entries = [new JournalEntryRequest { AccountId = cash.Id, Money = new MoneyDto("IQD", 5m), Type = JournalEntryType.Debit }]
        });
        var empty = Transaction.Create<ManualTransaction, ManualRequest>(new ManualRequest { BusinessId = ledger.BusinessId });

        // TryAppendAsync reports failure as a false flag plus an error code or message instead of
        // throwing.
        Assert.Equal((false, "InvalidTransaction"), await ledger.Journal.TryAppendAsync(unbalanced));
        Assert.Equal((false, "NoJournalEntries"), await ledger.Journal.TryAppendAsync(empty));
        // Posting to the parent account taken from the chart is refused, with a message that
        // starts by naming the account.
        Assert.StartsWith("Account ", (await ledger.Journal.TryAppendAsync(Transfer(ledger, cash, parent, 5m))).error);
        Assert.EndsWith("doesn't belong to the same business as the transaction",
            (await ledger.Journal.TryAppendAsync(Transfer(ledger, cash, strangerCash, 5m))).error);
        // AppendAsync throws for the same transaction that TryAppendAsync refuses.
        await Assert.ThrowsAsync<InvalidOperationException>(() => ledger.Journal.AppendAsync(Transfer(ledger, cash, parent, 5m)));
        var unknown = Transaction.Create<CashTransferTransaction, CashTransferRequest>(new CashTransferRequest
            { BusinessId = ledger.BusinessId, FromAccountId = cash.Id, ToAccountId = AccountId.New(), Money = new MoneyDto("IQD", 5m) });
        // The freshly generated id matches no stored account, so the account lookup fails.
        Assert.Equal((false, "Not all accounts were found."), await ledger.Journal.TryAppendAsync(unknown));
        // None of the refused transactions left a transaction or entry in the store.
        Assert.Empty(ledger.Store.Transactions);
        Assert.Empty(ledger.Store.JournalEntries);
    }

    [Fact]
    public async Task Profit_centres_go_to_eligible_accounts_only()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var otherCash = await ledger.AccountAsync("18112");
        var customer = await ledger.AccountAsync("18411");
        var centre = await ledger.ProfitCenters.AddAsync(new AddProfitCenterRequest { Name = "Shop", BusinessId = ledger.BusinessId });

        // Neither cash account can carry a profit centre, so a transaction-level centre has
        // nowhere to go and the append is refused.
        var ineligible = Transfer(ledger, cash, otherCash, 10m);
        ineligible.ProfitCenterId = centre.Id;
        Assert.Equal((false, "NoProfitCenterEligibleAccounts"), await ledger.Journal.TryAppendAsync(ineligible));

        var preset = Transfer(ledger, cash, customer, 10m);
        preset.ProfitCenterId = centre.Id;
        // Setting a centre on an entry as well as on the transaction is refused for this
        // transaction type.
        preset.JournalEntries[0].ProfitCenterId = centre.Id;
        Assert.Equal((false, "ProfitCenterIdNotAllowed"), await ledger.Journal.TryAppendAsync(preset));

        var receipt = Receipt(ledger, cash, customer, 10m);
        receipt.ProfitCenterId = centre.Id;
        // A preset number is kept rather than replaced by the generator.
        receipt.Number = "R-7";
        await ledger.Journal.AppendAsync(receipt);
        Assert.Equal("R-7", receipt.Number);
        // The transaction's centre is copied only to the eligible customer entry, and the cash
        // entry stays null.
        Assert.Null(receipt.JournalEntries.Single(x => x.AccountId == cash.Id).ProfitCenterId);
        Assert.Equal(centre.Id, receipt.JournalEntries.Single(x => x.AccountId == customer.Id).ProfitCenterId);
    }

    [Fact]
    public async Task Manual_transaction_keeps_its_own_profit_centres_on_eligible_accounts()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");
        var shop = await ledger.ProfitCenters.AddAsync(new AddProfitCenterRequest { Name = "Shop", BusinessId = ledger.BusinessId });
        var site = await ledger.ProfitCenters.AddAsync(new AddProfitCenterRequest { Name = "Site", BusinessId = ledger.BusinessId });
        // Builds a balanced manual transaction of 8 IQD, with the Site centre on the entry for the
        // given account only.
        ManualTransaction Manual(Account tagged) =>
            Transaction.Create<ManualTransaction, ManualRequest>(new ManualRequest
            {
                BusinessId = ledger.BusinessId,
                Entries =
                [
                    new JournalEntryRequest { AccountId = cash.Id, Money = new MoneyDto("IQD", 8m), Type = JournalEntryType.Debit, ProfitCenterId = tagged == cash ? site.Id : null },
                    new JournalEntryRequest { AccountId = customer.Id, Money = new MoneyDto("IQD", 8m), Type = JournalEntryType.Credit, ProfitCenterId = tagged == customer ? site.Id : null }
                ]
            });

        var onIneligible = Manual(cash);
        onIneligible.ProfitCenterId = shop.Id;
        // Site on the cash entry is refused because cash isn't eligible, even when the centre is
        // set per entry.
        Assert.Equal((false, "ProfitCenterIdNotAllowed"), await ledger.Journal.TryAppendAsync(onIneligible));

        var onEligible = Manual(customer);
        onEligible.ProfitCenterId = shop.Id;
        // On the eligible customer entry, the entry's own Site centre wins over the
        // transaction-level Shop.
        await ledger.Journal.AppendAsync(onEligible);
        Assert.Equal(site.Id, onEligible.JournalEntries[1].ProfitCenterId);
    }

    [Fact]
    public async Task Opening_balance_is_appended_with_capital_on_the_other_side()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var capital = await ledger.AccountAsync("211");

        // Opens a balance for cash, with capital taking the opposite side. CaptialAccountId is the
        // request's property name as it is spelled.
        await ledger.Journal.AppendAsync(Transaction.Create<OpeningBalanceTransaction, OpeningBalanceRequest>(new OpeningBalanceRequest
        {
            BusinessId = ledger.BusinessId, CaptialAccountId = capital.Id, NewAccountId = cash.Id,
            Money = new MoneyDto("IQD", 500m), BalanceState = JournalEntryType.Debit
        }));

        // A debit opening of 500 leaves cash at 500 on the debit side and capital at 500 on the
        // credit side.
        Assert.Equal((Amount.From(500m), JournalEntryType.Debit), cash.GetBalanceAndState(Currency.From("IQD")));
        Assert.Equal((Amount.From(500m), JournalEntryType.Credit), capital.GetBalanceAndState(Currency.From("IQD")));
    }

    [Fact]
    public async Task Entries_and_transactions_are_read_and_updated()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");
        var first = Receipt(ledger, cash, customer, 100m, day: 1);
        var second = Receipt(ledger, cash, customer, 200m, day: 2);
        await ledger.Journal.AppendAsync(first);
        await ledger.Journal.AppendAsync(second);

        // TimestampGt is strict, so the first receipt, stamped exactly Day1, is excluded and only
        // the second receipt's cash entry remains.
        var entries = await ledger.Journal.GetEntriesAsync(new GetEntriesQuery<JournalEntry>
        {
            AccountIds = [cash.Id], TimestampGt = Day1, Sort = "timestamp"
        });
        Assert.Equal(second.Id, Assert.Single(entries).TransactionId);
        // The text search for "200" is expected to match only the second receipt and to return the
        // same tracked instance.
        var found = await ledger.Journal.GetTransactionsAsync(new GetTransactionsQuery<ReceiptTransaction> { Query = "200" });
        Assert.Same(second, Assert.Single(found));

        second.Note = "corrected";
        // The changed note is persisted and read back through GetTransactionAsync.
        await ledger.Journal.UpdateAsync(second);
        Assert.Equal("corrected", (await ledger.Journal.GetTransactionAsync<ReceiptTransaction>(second.Id)).Note);
    }

    [Fact]
    public async Task DeleteAsync_reverts_balances_and_removes_the_transaction()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");
        var kept = Receipt(ledger, cash, customer, 30m);
        var deleted = Receipt(ledger, cash, customer, 100m);
        await ledger.Journal.AppendAsync(kept);
        await ledger.Journal.AppendAsync(deleted);

        // Deleting reverts the 100 receipt, taking cash from 130 to 30 and the customer from -130
        // to -30.
        await ledger.Journal.DeleteAsync(deleted);

        Assert.Equal(30m, Net(cash));
        Assert.Equal(-30m, Net(customer));
        Assert.Null(await ledger.Journal.GetTransactionAsync<ReceiptTransaction>(deleted.Id));
        Assert.NotNull(await ledger.Journal.GetTransactionAsync<ReceiptTransaction>(kept.Id));
        Assert.Empty(await ledger.Journal.GetEntriesAsync(deleted.Id));

        // RevertAsync undoes balances only: cash returns to 0, yet both entries of kept remain
        // stored.
        await ledger.Journal.RevertAsync<ReceiptTransaction, Account>(kept);
        Assert.Equal(0m, Net(cash));
        Assert.Equal(2, (await ledger.Journal.GetEntriesAsync(kept.Id)).Length);
    }

    [Fact]
    public async Task RevertAsync_refuses_a_single_entry_and_a_missing_account()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        // A manual transaction with a single zero entry, which RevertAsync refuses by throwing.
        var single = Transaction.Create<ManualTransaction, ManualRequest>(new ManualRequest
        {
            BusinessId = ledger.BusinessId,
            Entries = [new JournalEntryRequest { AccountId = cash.Id, Money = new MoneyDto("IQD", 0m), Type = JournalEntryType.Debit }]
        });
        // The destination account exists only in memory and was never added to the chart, so the
        // lookup reports it missing.
        var missing = Transfer(ledger, cash, new Account { Id = AccountId.New() }, 5m);

        await Assert.ThrowsAsync<InvalidOperationException>(() => ledger.Journal.RevertAsync<ManualTransaction, Account>(single));
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => ledger.Journal.RevertAsync<CashTransferTransaction, Account>(missing));
        Assert.Equal("Not all accounts were found.", error.Message);
    }

    [Fact]
    public async Task Statement_starts_with_the_balance_carried_forward()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");
        // Three receipts of 100, 200 and 300 go into cash on days one, two and three.
        foreach (var (amount, day) in new[] { (100m, 1), (200m, 2), (300m, 3) })
            await ledger.Journal.AppendAsync(Receipt(ledger, cash, customer, amount, day));

        // The statement starts from day two, with a limit of two rows.
        var rows = await ledger.Journal.GetAccountStatementsAsync<Account>(new GetAccountStatementsQuery
        {
            AccountId = cash.Id, Currency = Currency.From("IQD"), TimestampGte = Day1.AddDays(1), Limit = 2
        });

        // The result is a StartingBalance row with no transaction id, followed by the day-two and
        // day-three receipts. The limit of two does not count the starting row, so three rows come
        // back.
        Assert.Equal(["StartingBalance", "receipt 200", "receipt 300"], rows.Select(x => x.TransactionId is null ? x.TransactionType : x.Note));
        // The starting row carries -100 from day one, and each receipt extends the running
        // balance: -100 - 200 = -300, then -300 - 300 = -600.
        Assert.Equal([-100m, -300m, -600m], rows.Select(x => x.Balance));
        // The starting row's amount equals the balance it carries forward.
        Assert.Equal(-100m, rows[0].Amount.Value);
    }

    [Fact]
    public async Task Statement_page_follows_on_from_the_entries_before_it()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");
        foreach (var (amount, day) in new[] { (100m, 1), (200m, 2), (300m, 3), (400m, 4) })
            await ledger.Journal.AppendAsync(Receipt(ledger, cash, customer, amount, day));
        // Statement on the customer side of four receipts, two rows per page. With no start date,
        // the first page has no starting row.
        var query = new GetAccountStatementsQuery { AccountId = customer.Id, Currency = Currency.From("IQD"), Limit = 2 };

        var firstPage = await ledger.Journal.GetAccountStatementsAsync<Account>(query);
        // The second page skips the first two entries, but its running balance still includes
        // them: 100 + 200 + 300 = 600, then 600 + 400 = 1000.
        query.Offset = 2;
        var secondPage = await ledger.Journal.GetAccountStatementsAsync<Account>(query);

        Assert.Equal([100m, 300m], firstPage.Select(x => x.Balance));
        Assert.Equal([600m, 1000m], secondPage.Select(x => x.Balance));
    }

    [Fact]
    public async Task Obsolete_generic_journal_appends_reverts_and_deletes()
    {
        var ledger = await TestLedger.SeededAsync();
        var cash = await ledger.AccountAsync("18111");
        var customer = await ledger.AccountAsync("18411");
#pragma warning disable CS0618
        // CS0618 is the obsolete-member warning. It is silenced only while the generic Journal is
        // built from services taken out of the ledger's container.
        var journal = new Journal<ReceiptTransaction, JournalEntry>(
            ledger.Services.GetRequiredService<ITransactionRepository<ReceiptTransaction>>(),
            ledger.Services.GetRequiredService<IJournalEntryRepository<JournalEntry>>(),
            ledger.Services,
            ledger.Services.GetRequiredService<ITransactionNumberGenerator>());
#pragma warning restore CS0618
        var receipt = Receipt(ledger, cash, customer, 70m);
        var unknown = Transaction.Create<ReceiptTransaction, ReceiptRequest>(new ReceiptRequest
            { BusinessId = ledger.BusinessId, CashAccountId = cash.Id, PayerAccountId = AccountId.New(), Money = new MoneyDto("IQD", 5m) });

        Assert.Equal((false, "Not all accounts were found."), await journal.TryAppendAsync(unknown));
        // The refused transaction was not stored.
        Assert.Null(await journal.GetTransactionAsync(unknown.Id));
        await journal.AppendAsync(receipt);
        Assert.Equal(70m, Net(cash));
        Assert.Equal(2, (await journal.GetEntriesAsync(receipt.Id)).Length);
        // This journal also numbers its first transaction "1".
        Assert.Equal("1", receipt.Number);

        // Reverts the balances and deletes the transaction in one call, bringing cash back to 0.
        await journal.RevertAndDeleteAsync<Account>(receipt);
        Assert.Equal(0m, Net(cash));
        Assert.Null(await journal.GetTransactionAsync(receipt.Id));
    }
}
