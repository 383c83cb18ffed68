/*
 * Named integer slots for company statistics, covering value, traffic, rank, income, expense and
 * cash entries. Each constant is a distinct value in the contiguous range 0 to 27, so the set can
 * be used directly as indices into a 28-entry table. The numbering doesn't group by kind:
 * CompanyCash (22) sits among expense entries.
 */
using UnityEngine;


public static class History
{
    /// <summary>
    /// Zero is a real slot here, not a "none" marker.
    /// </summary>
    public const int CompanyValue           = 0;
    public const int PassengerNum           = 1;
    public const int CargoTon               = 2;
    public const int CompanyProfit          = 3;
    public const int CompanyValueRank       = 4;
    public const int PassengerRank          = 5;
    public const int CargoRank              = 6;
    public const int PassengerIncome        = 7;
    public const int CargoIncome            = 8;
    public const int SubbizIncome     = 9;
    public const int AirportIncome          = 10;
    public const int BranchExp              = 11;
    public const int PersonalExp            = 12;
    public const int FuelExp                = 13;
    public const int FlightExp              = 14;
    public const int SvcInvestExp           = 15;
    public const int AdvInvestExp           = 16;
    public const int SlotExp				= 17;
	public const int OfficeExp 				= 18;
    public const int FacilityExp 			= 19;
    public const int MaintenanceExp			= 20;
    public const int LeaseExp 				= 21;
    public const int CompanyCash			= 22;
    public const int InsuranceExp			= 23;
    public const int DepreciationExp		= 24;
    public const int BuyPlaneExp			= 25;
    public const int SellPlaneIncome		= 26;
    /// <summary>
    /// Highest index (27), so a table holding every entry needs 28 elements.
    /// </summary>
    public const int AssetSalesLoss			= 27;
}
