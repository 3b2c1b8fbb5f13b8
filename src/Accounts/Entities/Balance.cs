/*
 * Holds one currency's running credit, debit and net totals for an account; Account updates them
 * as journal entries are applied or reverted.
 */
namespace ProjectLegolas.Accounts.Entities;

using ProjectLegolas.Monetary;

public class Balance
{
    public required BalanceId Id { get; set; }
    public required AccountId AccountId { get; set; }
    public Account Account { get; set; } = null!;
    public required Currency Currency { get; set; }
    public required decimal Credits { get; set; }
    public required decimal Debits { get; set; }
    public required decimal Net { get; set; }
}
