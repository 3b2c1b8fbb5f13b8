using ProjectLegolas.Accounts.DataTransferObjects;
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Dtos;

/// <summary>
/// Describes a whole account tree to create for a single business. Nesting is expressed through
/// Accounts.
/// </summary>
public class AccountTreeRequest
{
    public Guid BusinessId { get; set; }

    public required AddAccountRequest[] Accounts { get; set; }

    public class AddAccountRequest
    {
        public string Name { get; set; } = string.Empty;

        public string Number { get; set; } = string.Empty;

        public AccountNature Nature { get; set; }

        public string? Note { get; set; }

        public bool IsTransactional { get; set; }

        public bool IsProfitCenterEligible { get; set; }

        /// <summary>
        /// Null or empty means a leaf account.
        /// </summary>
        public AddAccountRequest[]? Accounts { get; set; }

        public AccountOptionalData? OptionalData { get; set; }

        public bool IsForDraft { get; set; }
    }

    /// <summary>
    /// The period's final profit account, placed among the roots of a seeded tree.
    /// </summary>
    public static readonly AddAccountRequest FinalProfitAccount = new()
    {
        Name = "الربح النهائي للفترة",
        Number = "27",
        Nature = AccountNature.CreditNormal,
        IsTransactional = true
    };
}
