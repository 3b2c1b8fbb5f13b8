/*
 * One account's row in a balance summary: debit and credit totals, currency, and account details,
 * with the ids carried as strings.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ProjectLegolas.Accounts.Dtos;

public class BalanceSummaryResponse
{
    public required decimal Debit { get; set; }
    
    public required decimal Credit { get; set; }
    
    public required string Currency { get; set; }
    
    public required string AccountId { get; set; }
    
    public required string ParentId { get; set; }
    
    public required string Name { get; set; }

    public required string Number { get; set; }

    public required string Nature { get; set; }

    public required bool IsTransactional { get; set; }

    /// <summary>
    /// NotMapped keeps Balance and PreviousBalance out of database mapping, so both stay zero
    /// unless code sets them after the rows are read.
    /// </summary>
    [NotMapped]
    public decimal Balance { get; set; }

    [NotMapped]
    public decimal PreviousBalance { get; set; }
}
