namespace ProjectLegolas.ProfitCenters.Entities;

public class ProfitCenter
{
    public ProfitCenterId Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public Guid BusinessId { get; set; }
    public Guid? BranchId { get; set; }
    /// <summary>
    /// The centre above this one; GetWithDecendantsAsync follows it downwards.
    /// </summary>
    public ProfitCenterId? ParentId { get; set; }
}
