/*
 * Names which side of an account's balance is normal: credit or debit.
 */
namespace ProjectLegolas.Accounts.Entities;

public enum AccountNature
{
    CreditNormal = 0,
    DebitNormal = 1
}
