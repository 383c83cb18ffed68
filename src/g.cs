/*작성규약
Variable=g.MemberVariable(g. 네임스페이스 ㅅ)
get member variable=g.gl(Global.cs 를 가리키는 네임 정의), g.MemberVariable
set member variable=g.MemberVariable
*/

using UnityEngine;

/// <summary>
/// Static fields start as null and nothing here assigns them, so reading one before it has been set
/// yields null.
/// </summary>
public static class g
{
    /// <summary>
    /// Holds the Global instance.
    /// </summary>
    public static Global		gl;
	public static GameManager	game_mgr;
	/// <summary>
	/// Typed as the concrete MapManager2D, not the IMapManager interface.
	/// </summary>
	public static MapManager2D	map_mgr_2d;
	
	public static GameMainVC    game_main_vc;
	public static OrderPlaneVC	order_plane_vc;
	public static AlarmVC		alarm_vc;
    public static Rank          rank_vc;
	public static MakeRoute		make_route_vc;
	public static RouteManagement	route_management_vc;
    public static SelectService     select_service_vc;
	public static Sun			sun;
	public static RouteList		route_list_vc;
	public static RouteListByAirport route_list_by_airport;
	public static SelectPlanes	select_planes_vc;
	public static PlaneListDetail   plane_list_detail_vc;
	public static ReportVC		report_vc;
	public static PlaneDetail	plane_detail_vc;
	public static CompanyManagementVC company_management_vc;
    public static CityInvestmentListVC city_investment_list_vc;
    public static InvestmentVC  investment_vc;
    public static MnA           mna_vc;
    public static AirportListManager airport_list_manager_vc;
    /// <summary>
    /// A CameraControl instance, not an ICameraManager.
    /// </summary>
    public static CameraControl  airport_camera_control;
    public static EndingVC      ending_vc;
    public static AirportUIManager  airport_ui_manager;
    /// <summary>
    /// Type comes from the FullVersion namespace, so it is written fully qualified.
    /// </summary>
    public static FullVersion.FullVerMgr full_ver_mgr;
}
