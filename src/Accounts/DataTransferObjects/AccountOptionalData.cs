namespace ProjectLegolas.Accounts.DataTransferObjects;

/// <summary>
/// The roles a tree account plays as a parent, by the number lists the chart sets on it.
/// </summary>
public class AccountOptionalData
{
    public string[]? CashParentNumbers { get; set; }
    public string[]? InventoryParentNumbers { get; set; }
    public string[]? VendorParentNumbers { get; set; }
    public string[]? COGSParentNumbers { get; set; }
    public string[]? ExpenseParentNumbers { get; set; }
    public string[]? FinancialParentNumbers { get; set; }
    public string[]? RevenueRetailParentNumbers { get; set; }
    public string[]? CapitalParentNumbers { get; set; }
}
