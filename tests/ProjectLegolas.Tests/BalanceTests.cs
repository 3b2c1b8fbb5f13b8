/*
 * Unit tests for an account's per-currency balances, run directly on Account with no ledger or
 * storage behind it. Each test builds journal entries with the Entry helper, applies or reverts
 * them, then reads debits, credits and net through Totals or GetBalanceAndState.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Tests;

public class BalanceTests
{
    private static readonly Currency Usd = Currency.From("USD");

    /// <summary>
    /// Builds an entry for the given account id. USD is the default currency, so most tests
    /// accumulate into the one Usd balance.
    /// </summary>
    private static JournalEntry Entry(AccountId id, JournalEntryType type, decimal amount, string currency = "USD")
        => new() { AccountId = id, Money = new Money(currency, amount), Type = type };

    /// <summary>
    /// Single throws unless exactly one balance exists for the currency, so every call also checks
    /// that no duplicate balance was created.
    /// </summary>
    private static (decimal, decimal, decimal) Totals(Account a, Currency c)
    {
        var b = a.Balances.Single(x => x.Currency == c);
        return (b.Debits, b.Credits, b.Net);
    }

    [Theory]
    [InlineData(AccountNature.DebitNormal, 70)]
    [InlineData(AccountNature.CreditNormal, -70)]
    public void Apply_signs_net_by_nature_and_revert_restores_exactly(AccountNature nature, decimal net)
    {
        var a = new Account { Id = AccountId.New(), Nature = nature };
        a.Apply(Entry(a.Id, JournalEntryType.Debit, 100m));
        a.Apply(Entry(a.Id, JournalEntryType.Credit, 30m));
        // A debit of 100 and a credit of 30 give net 70 on a debit-normal account and -70 on a
        // credit-normal one.
        Assert.Equal((100m, 30m, net), Totals(a, Usd));

        // Applying and then reverting a credit of 45 must move credits from 30 to 75 and back to
        // exactly 30, leaving net untouched.
        var extra = Entry(a.Id, JournalEntryType.Credit, 45m);
        a.Apply(extra);
        a.Revert(extra);
        Assert.Equal((100m, 30m, net), Totals(a, Usd));

        // Revert is given new entries equal in value to the originals, not the same instances. The
        // balance must reach zero but still exist, since Totals has to find it.
        a.Revert(Entry(a.Id, JournalEntryType.Debit, 100m));
        a.Revert(Entry(a.Id, JournalEntryType.Credit, 30m));
        Assert.Equal((0m, 0m, 0m), Totals(a, Usd));
    }

    [Fact]
    public void Apply_keeps_one_balance_per_currency()
    {
        var a = new Account { Id = AccountId.New(), Nature = AccountNature.DebitNormal };
        a.Apply(Entry(a.Id, JournalEntryType.Debit, 100m));
        a.Apply(Entry(a.Id, JournalEntryType.Credit, 5000m, "IQD"));
        a.Apply(Entry(a.Id, JournalEntryType.Debit, 20m));

        // The two USD entries merge into one balance (100 + 20 = 120), while the second currency
        // gets its own balance, for a count of two.
        Assert.Equal(2, a.Balances.Count);
        Assert.Equal((120m, 0m, 120m), Totals(a, Usd));
        Assert.Equal((0m, 5000m, -5000m), Totals(a, Currency.From("IQD")));
    }

    [Fact]
    public void Entry_for_another_account_is_refused()
    {
        var a = new Account { Id = AccountId.New(), Nature = AccountNature.DebitNormal };
        Assert.True(a.TryApply(Entry(a.Id, JournalEntryType.Debit, 100m)));
        // The entry carries a newly generated account id, so it never matches a.
        var foreign = Entry(AccountId.New(), JournalEntryType.Debit, 40m);

        // Apply and Revert throw on the mismatch while TryApply returns false, and the final
        // totals show that none of the three changed the balance.
        Assert.Throws<InvalidOperationException>(() => a.Apply(foreign));
        Assert.Throws<InvalidOperationException>(() => a.Revert(foreign));
        Assert.False(a.TryApply(foreign));
        Assert.Equal((100m, 0m, 100m), Totals(a, Usd));
    }

    [Theory]
    [InlineData(AccountNature.DebitNormal, JournalEntryType.Debit, 0, JournalEntryType.Debit)]
    [InlineData(AccountNature.CreditNormal, JournalEntryType.Debit, 0, JournalEntryType.Credit)]
    [InlineData(AccountNature.CreditNormal, JournalEntryType.Credit, 40, JournalEntryType.Credit)]
    [InlineData(AccountNature.DebitNormal, JournalEntryType.Credit, 50, JournalEntryType.Credit)]
    [InlineData(AccountNature.CreditNormal, JournalEntryType.Debit, 50, JournalEntryType.Debit)]
    public void GetBalanceAndState_reports_size_and_side(AccountNature nature, JournalEntryType type, decimal amount, JournalEntryType state)
    {
        var a = new Account { Id = AccountId.New(), Nature = nature };
        // With nothing applied no balance row exists. The expected state then falls back to the
        // account's normal side, Debit or Credit, with an amount of zero.
        if (amount != 0m)
            a.Apply(Entry(a.Id, type, amount));

        // Amount is the size of the net and state is the side it falls on, so a credit of 50 on a
        // debit-normal account reports 50 and Credit.
        Assert.Equal((Amount.From(amount), state), a.GetBalanceAndState(Usd));
        Assert.Equal(amount == 0m ? 0 : 1, a.Balances.Count);
    }
}
