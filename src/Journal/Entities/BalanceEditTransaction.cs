/*
 * Moves an account's balance for one currency to a requested amount and side (debit or credit) by
 * posting two equal journal entries: one on that account and an opposite one on a second account
 * that takes the difference. SetProps copies the two account ids and the requested balance from
 * the request onto the transaction. IsValid checks those ids, so SetProps must run before it for
 * the id checks to pass. AppendJournalEntries reads the account's current balance, works out the
 * signed gap, and posts it.
 */
using System;
using ProjectLegolas.Monetary;
using ProjectLegolas.Journal.Dtos;
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Journal.Entities;

public class BalanceEditTransaction : Transaction
{
    public AccountId DifferencesAccountId { get; set; }
    public Account DifferencesAccount { get; set; }
    public AccountId AccountId { get; set; }
    public Account Account { get; set; }
    public JournalEntryType NewBalanceState { get; set; }
    public Money NewBalance { get; set; } = new("USD", 0);

    protected override void AppendJournalEntries<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IBalanceEditRequest balanceEditRequest)
            throw new ArgumentException("Request must be an BalanceEditRequest", nameof(request));

        // Clearing first means a repeated call replaces the earlier pair of entries instead of
        // adding to it.
        _journalEntries.Clear();

        (Amount balance, JournalEntryType state) = balanceEditRequest.Account.GetBalanceAndState(
            Currency.From(balanceEditRequest.Money.Currency));
        decimal differences = 0;
        JournalEntryType balanceIs = JournalEntryType.Debit;
       
        // Same side on both: the difference is target minus current. For example, current credit
        // 100 and target credit 70 give -30, so the account is debited 30.
        if(state == JournalEntryType.Credit && balanceEditRequest.BalanceState == JournalEntryType.Credit)
        {
            differences = balanceEditRequest.Money.Amount - balance.Value;
            balanceIs = differences < 0 ? JournalEntryType.Debit : JournalEntryType.Credit;
        }
        else if(state == JournalEntryType.Credit && balanceEditRequest.BalanceState == JournalEntryType.Debit)
        {
            // Crossing sides adds both values, because the balance must go through zero. For
            // example, current credit 100 and target debit 40 give 140, so the account is debited
            // 140.
            differences = balance.Value + balanceEditRequest.Money.Amount;
            balanceIs = differences < 0 ? JournalEntryType.Credit : JournalEntryType.Debit;
        }
        else if(state == JournalEntryType.Debit && balanceEditRequest.BalanceState == JournalEntryType.Credit)
        {
            differences = balanceEditRequest.Money.Amount + balance.Value;
            balanceIs = differences < 0 ? JournalEntryType.Debit : JournalEntryType.Credit;
        }
        else if(state == JournalEntryType.Debit && balanceEditRequest.BalanceState == JournalEntryType.Debit)
        {
            differences = balanceEditRequest.Money.Amount - balance.Value;
            balanceIs = differences < 0 ? JournalEntryType.Credit : JournalEntryType.Debit;
        }
        else{
            // Reached only when a state is neither Debit nor Credit.
            throw new Exception("InvalidBalanceState");
        }
        // The direction is already held in balanceIs, so only the size is kept here. Zero still
        // posts two zero-amount entries.
        differences = Math.Abs(differences);
        // The differences account always takes the side opposite to the edited account, so the
        // pair balances.
        Apply(new JournalEntry
        {
            AccountId = DifferencesAccountId,
            Money = new Money(balanceEditRequest.Money.Currency, differences),
            Type = balanceIs == JournalEntryType.Credit ? JournalEntryType.Debit : JournalEntryType.Credit,
            TransactionId = Id,
            TransactionType = nameof(BalanceEditTransaction),
            Timestamp = Timestamp
        });
        Apply(new JournalEntry
        {
            AccountId = AccountId,
            Money = new Money(balanceEditRequest.Money.Currency, differences),
            Type = balanceIs,
            TransactionId = Id,
            TransactionType = nameof(BalanceEditTransaction),
            Timestamp = Timestamp
        });
    }

    protected override void Validate<TTransaction, TRequest>(TRequest request)
    {
        var (isValid, message) = IsValid<TTransaction, TRequest>(request);
        if (!isValid)
            throw new Exception(message);
    }
    protected override (bool, string) IsValid<TTransaction, TRequest>(TRequest request)
    {
        if (request is not IBalanceEditRequest balanceEditRequest)
            return (false, "NotBalanceEditRequest");

        // This compares the request's accounts, while the empty-id checks below use the ids
        // SetProps copied onto this transaction. A zero amount passes.
        if (balanceEditRequest.DifferencesAccount.Id == balanceEditRequest.Account.Id)
            return (false, "SameCapitalAndNewAccount");
        if (balanceEditRequest.Money.Amount < 0)
            return (false, "NegativeMoney");
        if (AccountId.Value == Ulid.Empty)
            return (false, "EmptyNewAccountId");
        if (DifferencesAccountId.Value == Ulid.Empty)
            return (false, "EmptyCapitalAccountId");

        return (true, string.Empty);
    }
    protected override void SetProps<TTransaction, TRequest>(TRequest request)
    {
        // The base properties are set before the request-specific ones.
        base.SetProps<TTransaction, TRequest>(request);
        if (request is not IBalanceEditRequest balanceEditRequest)
            throw new ArgumentException("Request must be an BalanceEditRequest", nameof(request));

        DifferencesAccountId = balanceEditRequest.DifferencesAccount.Id;
        AccountId = balanceEditRequest.Account.Id;
        NewBalance = balanceEditRequest.Money;
        NewBalanceState = balanceEditRequest.BalanceState;
    }
}
