/*
 * Input for creating one account in a business, optionally under a parent. Accounts default to
 * transactional. MapAdditionalProps does nothing here; a subclass can override it to copy extra
 * fields onto the account.
 */
using ProjectLegolas.Accounts.Entities;

namespace ProjectLegolas.Accounts.Dtos;

public class AddAccountRequest
{
    public AccountNature? Nature { get; set; }

    public required string Name { get; set; } = string.Empty;
        
    public AccountId? ParentId { get; set; }

    public required Guid BusinessId { get; set; }

    public bool IsTransactional { get; set; } = true;

    public string? Number { get; set; }

    public string? Note { get; set; }

    public bool IsProfitCenterEligible { get; set; }

    public virtual void MapAdditionalProps<TAccount>(TAccount account)
        where TAccount : Account
    {
            
    }
}
