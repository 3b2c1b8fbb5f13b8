using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Dtos;

/// <summary>
/// Describes a whole account tree to create for a single business. Nesting is expressed through
/// Children.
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
        public AddAccountRequest[]? Children { get; set; }
    }
}
