/*
 * Keeps an account's running totals per currency and moves them as journal entries are applied or
 * reverted. Apply, TryApply and Revert check that the entry targets this account, then update the
 * Balance for the entry's currency and swap it back into Balances. If no Balance exists for that
 * currency, a new one starting at zero is used. Net is signed by the account's normal side, and
 * GetBalanceAndState turns it into an absolute amount plus the side it sits on.
 */
namespace ProjectLegolas.Accounts.Entities;

using System;
using System.Collections.Generic;
using System.Linq;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

public class Account
{
    public AccountId Id { get; set; }
    public AccountId? ParentId { get; set; }
    public Account? Parent { get; set; }
    public AccountNature Nature { get; set; }
    public Guid BusinessId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Number { get; set; } = string.Empty;
    public string? Note { get; set; }
    public DateTimeOffset? DeletedAt { get; set; }
    public bool IsTransactional { get; set; }
    public bool IsProfitCenterEligible { get; set; }
    /// <summary>
    /// Each change installs a new read-only list rather than altering the old one.
    /// </summary>
    public IReadOnlyCollection<Balance> Balances { get; set; } = Array.Empty<Balance>();

    /// <summary>
    /// A currency with no stored balance reads as zero, and zero counts as positive, so it is
    /// reported on the account's normal side; e.g. a credit-normal account with Net -20 returns
    /// (20, Debit).
    /// </summary>
    public (Amount Amount, JournalEntryType State) GetBalanceAndState(Currency currency)
    {
        var balance = GetOrCreateBalance(currency);
        var isPositive = balance.Net >= 0m;

        if (Nature == AccountNature.CreditNormal)
        {
            return (Amount.From(Math.Abs(balance.Net)), isPositive ? JournalEntryType.Credit : JournalEntryType.Debit);
        }

        return (Amount.From(Math.Abs(balance.Net)), isPositive ? JournalEntryType.Debit : JournalEntryType.Credit);
    }

    public virtual void Apply(JournalEntry journalEntry)
    {
        if (journalEntry.AccountId != Id)
        {
            throw new InvalidOperationException("Cannot apply journal entry to account with different id");
        }

        ApplyJournalEntry(journalEntry);
    }

    public virtual bool TryApply(JournalEntry journalEntry)
    {
        if (journalEntry.AccountId != Id)
        {
            return false;
        }

        ApplyJournalEntry(journalEntry);
        return true;
    }

    public virtual void Revert(JournalEntry journalEntry)
    {
        if (journalEntry.AccountId != Id)
        {
            throw new InvalidOperationException("Cannot revert journal entry from account with different id");
        }

        RevertJournalEntry(journalEntry);
    }

    protected virtual void ApplyJournalEntry(JournalEntry journalEntry)
    {
        var currency = journalEntry.Money.Currency;
        var amount = journalEntry.Money.Amount.Value;
        var balance = GetOrCreateBalance(currency);

        if (journalEntry.Type == JournalEntryType.Credit)
        {
            balance.Credits += amount;
            // The sign follows nature: on a debit-normal account a credit of 100 adds 100 to
            // Credits and takes 100 from Net, and a later debit of 30 leaves Net at -70.
            balance.Net += (Nature == AccountNature.CreditNormal ? 1 : -1) * amount;
        }
        else
        {
            balance.Debits += amount;
            balance.Net += (Nature == AccountNature.DebitNormal ? 1 : -1) * amount;
        }

        ReplaceBalance(currency, balance);
    }

    /// <summary>
    /// Exact inverse of ApplyJournalEntry, so applying then reverting the same entry restores all
    /// three totals.
    /// </summary>
    protected virtual void RevertJournalEntry(JournalEntry journalEntry)
    {
        var currency = journalEntry.Money.Currency;
        var amount = journalEntry.Money.Amount.Value;
        var balance = GetOrCreateBalance(currency);

        if (journalEntry.Type == JournalEntryType.Credit)
        {
            balance.Credits -= amount;
            balance.Net -= (Nature == AccountNature.CreditNormal ? 1 : -1) * amount;
        }
        else
        {
            balance.Debits -= amount;
            balance.Net -= (Nature == AccountNature.DebitNormal ? 1 : -1) * amount;
        }

        ReplaceBalance(currency, balance);
    }

    public override int GetHashCode() => Id.GetHashCode();

    /// <summary>
    /// A found Balance is the instance already in the collection and is changed in place; a new one
    /// is added only by ReplaceBalance.
    /// </summary>
    private Balance GetOrCreateBalance(Currency currency)
    {
        return Balances.FirstOrDefault(x => x.Currency == currency)
            ?? new Balance
            {
                Currency = currency,
                AccountId = Id,
                Credits = 0m,
                Debits = 0m,
                Net = 0m,
                Id = BalanceId.New(),
            };
    }

    /// <summary>
    /// Drops every entry for the currency, duplicates included, then appends the given one at the
    /// end.
    /// </summary>
    private void ReplaceBalance(Currency currency, Balance balance)
    {
        Balances = Balances
            .Where(x => x.Currency != currency)
            .Append(balance)
            .ToList()
            .AsReadOnly();
    }
}
