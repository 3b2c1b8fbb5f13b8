/*
 * Describes an expense that pairs a cash account and an expense account with one MoneyDto amount.
 */
using ProjectLegolas.Accounts.Entities;
using ProjectLegolas.Journal.Entities;
using ProjectLegolas.Monetary;

namespace ProjectLegolas.Journal.Dtos;
public interface IExpenseRequest : ITransactionRequest<ExpenseTransaction>
{
    AccountId CashAccountId { get; set; }
    AccountId ExpenseAccountId { get; set; }
    MoneyDto Money { get; set; }
}
