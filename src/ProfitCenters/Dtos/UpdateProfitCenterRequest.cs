/*
 * Picks the centre by Id; ProfitCenterService.UpdateAsync copies only Name onto the stored centre.
 */
using ProjectLegolas.ProfitCenters.Entities;

namespace ProjectLegolas.ProfitCenters.Dtos;

public class UpdateProfitCenterRequest
{
    public required ProfitCenterId Id { get; set; }
    public required string Name { get; set; }
}
