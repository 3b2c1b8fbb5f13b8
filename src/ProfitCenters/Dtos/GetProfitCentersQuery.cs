using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Dtos;

/// <summary>
/// A null filter leaves the result unfiltered by it.
/// </summary>
public class GetProfitCentersQuery
{
    public Guid? BusinessId { get; set; }
    public ProfitCenterId? ParentId { get; set; }
}
