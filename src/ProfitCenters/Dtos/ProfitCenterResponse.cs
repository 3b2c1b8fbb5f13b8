/*
 * Outward shape of a profit centre: the entity's fields except ParentId, with Name defaulting to
 * empty.
 */
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Dtos;

public class ProfitCenterResponse
{
    public ProfitCenterId Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public Guid BusinessId { get; set; }
    public Guid? BranchId { get; set; }
}
