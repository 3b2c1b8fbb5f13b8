/*
 * Gives debit and credit opposite signs, -1 and 1, so casting either one to int yields a sign that
 * can serve as a multiplier.
 */
namespace ProjectLegolas.Journal.Entities;

public enum JournalEntryType
{
    Debit = -1,
    Credit = 1,
}
