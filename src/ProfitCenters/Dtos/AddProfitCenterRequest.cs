/*
 * Input for adding a profit centre; it carries no id, and a null ParentId means no parent.
 */
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Dtos;

public class AddProfitCenterRequest
{
    public required string Name { get; set; }
    public required Guid BusinessId { get; set; }
    public Guid? BranchId { get; set; }
    public ProfitCenterId? ParentId { get; set; }
}
