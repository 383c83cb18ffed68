/*
 * Runs the aircraft order screen, with a buy tab and a lease tab that each show their own panel
 * under a shared title. Start registers the screen in g, loads its text, maps the two panels to
 * their side buttons, sets gl.IsOrdering and opens the buy tab. The tab methods set gl.IsBuying
 * before switching panels. setInitialPlaneConfiguration fills the shared gl.BuyPlane* fields for
 * the plane at gl.BuyPlaneIdx, reading saved seat layouts from PlayerPrefs and limiting them by
 * game year. closeSelf clears both flags, shows the route view again if it exists, and destroys
 * the screen.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class OrderPlaneVC : BaseObject
{
    public Text textTitle;

    public Button buttonExit;
    public Button buttonHelp;
    
    public LeftSideButton[] buttonLeftMenu;
    
    public BuyPlane buy_plane;
    public LeasePlane lease_plane;

    /// <summary>
    /// Panels indexed like buttonLeftMenu: 0 is the buy panel and 1 is the lease panel, filled in
    /// Start.
    /// </summary>
    private GameObject[] obj_frame;

    private Lang lang_mgr;

    private const int LEFT_MENU_BUY = 0;
    private const int LEFT_MENU_LEASE = 1;
    private const int LEFT_MENU_USED = 2;

	private void Start ()
	{
        g.order_plane_vc = this;
        lang_mgr = new Lang("language", "buy_plane_" + gl.Language);

        obj_frame = new GameObject[2];
        obj_frame[0] = buy_plane.gameObject;
        obj_frame[1] = lease_plane.gameObject;
        
        // While the tutorial runs the exit button is disabled, and Close also ignores the call.
        if (gl.TutorialOn)
        {
            SetGui.SetButtonDisable(buttonExit);                
        }
                
        gl.IsOrdering = true;
        BuyPlane();
    }

    private void OnEnable()
    {
        // Registers this screen with the main view as an open sub view; OnDisable removes the same
        // instance ID.
        g.game_main_vc.addSubViewId(this.gameObject.GetInstanceID(), 1);
    }

    private void OnDisable()
    {
        g.game_main_vc.subViewClosed(this.gameObject.GetInstanceID());
    }

	private void selectLeftMenu(int idx)
	{
		// Only the first two entries of buttonLeftMenu and obj_frame are used; the chosen index is
		// shown and selected and the other is hidden.
		for(int i = 0; i < 2; i++) {
			if(i == idx) {
                buttonLeftMenu[i].select();
				obj_frame[i].SetActive(true);
			} else {
                buttonLeftMenu[i].deselect();
				obj_frame[i].SetActive(false);
			}
		}
        // Any index other than 0 or 1 leaves the title unchanged.
        if (idx == 0)
        {
            textTitle.text = lang_mgr.getString("buy_new_airplane");
        }
        else if (idx == 1)
        {
            textTitle.text = lang_mgr.getString("lease_new_airplane");
        }
    }

	
    public void setInitialPlaneConfiguration() {

        gl.BuyPlanePrice = gl.PlaneInfo[gl.BuyPlaneIdx].price;
        // The plane's preference is lowered as turns go by; for example preference 2 at TurnNum
        // 120 gives 2000 / (10 + 40) = 40.
        gl.BuyPlaneSatisfaction = gl.PlaneInfo[gl.BuyPlaneIdx].preference * 1000f / (gl.TurnNum / 12f + 40f);

        // For classnum 0 the whole max_payload goes into slot 0 and every pitch and seat setting
        // is zero.
        if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 0) { //화물기
            gl.BuyPlanePitch[0] = gl.BuyPlanePitch[1] = gl.BuyPlanePitch[2] = 0;
            gl.BuyPlaneSeat[0] = gl.BuyPlaneSeat[1] = gl.BuyPlaneSeat[2] = 0;
            gl.BuyPlaneSeatNum[0] = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
            gl.BuyPlaneSeatNum[1] = gl.BuyPlaneSeatNum[2] = 0;

        } else { //여객기

            string[] seat_cat = new string[3] { "E", "B", "F" };

            for (int i = 0; i < 3; i++) {

                string seatnum_key = string.Format("SeatNum_{0}_{1}", gl.BuyPlaneIdx, seat_cat[i]);
                string pitch_key = string.Format("SeatPitch_{0}_{1}", gl.BuyPlaneIdx, seat_cat[i]);
                string classify_key = string.Format("SeatClassify_{0}_{1}", gl.BuyPlaneIdx, seat_cat[i]);

                // A missing key returns 0, so a plane with no saved layout has three zero counts
                // and falls into the default branch below.
                gl.BuyPlaneSeatNum[i] = PlayerPrefs.GetInt(seatnum_key, 0);
                gl.BuyPlanePitch[i] = PlayerPrefs.GetInt(pitch_key, 0);
                gl.BuyPlaneSeat[i] = PlayerPrefs.GetInt(classify_key, 0);
            }

            //비행기의 세부정보를 입력한 적이 없을 때
            if (gl.BuyPlaneSeatNum[0] == 0 && gl.BuyPlaneSeatNum[1] == 0 && gl.BuyPlaneSeatNum[2] == 0) { 
                if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 1) {
                    gl.BuyPlaneSeatNum[0] = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
                    gl.BuyPlaneSeatNum[1] = 0;
                    gl.BuyPlaneSeatNum[2] = 0;

                } else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 2) {
                    // Default split for two classes: 80% of payload to slot 0 and 20% divided by
                    // SeatRatio[1] to slot 1; with max_payload 200 and SeatRatio[1] 2 this gives
                    // 160 and 20.
                    gl.BuyPlaneSeatNum[0] = (int)(gl.PlaneInfo[gl.BuyPlaneIdx].max_payload * 0.8f);
                    gl.BuyPlaneSeatNum[1] = (int)(gl.PlaneInfo[gl.BuyPlaneIdx].max_payload * 0.2f / gl.SeatRatio[1]);
                    gl.BuyPlaneSeatNum[2] = 0;

                } else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3) {
                    gl.BuyPlaneSeatNum[0] = (int)(gl.PlaneInfo[gl.BuyPlaneIdx].max_payload * 0.7f);
                    gl.BuyPlaneSeatNum[1] = (int)(gl.PlaneInfo[gl.BuyPlaneIdx].max_payload * 0.2f / gl.SeatRatio[1]);
                    gl.BuyPlaneSeatNum[2] = (int)(gl.PlaneInfo[gl.BuyPlaneIdx].max_payload * 0.1f / gl.SeatRatio[2]);
                }

                for (int i = 0; i < 3; i++) {
                    // Default pitch is 1.2 times the minimum, truncated; a minimum of 30 gives 36.
                    gl.BuyPlanePitch[i] = (int)(gl.MinSeatPitch[i] * 1.2f);
                    gl.BuyPlaneSeat[i] = 0;
                }

                for (int i = 0; i < 3; i++) {
                    gl.BuyPlaneSeatType[i] = 0;
                    for (int j = 0; j < 4; j++) {
                        gl.BuyPlaneSeatOption[i, j] = false;
                    }
                }

            //비행기의 세부정보를 입력한 적이 있을 때
            } else {
                for (int i = 0; i < 3; i++) {
                    // The saved value packs several fields: the low three bits hold the seat type,
                    // and the bits worth 8, 16 and 32 set options 0 to 2. Any value of 64 or more
                    // sets option 3. For example 45 (32 + 8 + 5) gives type 5 with options 0 and
                    // 2.
                    gl.BuyPlaneSeatType[i] = gl.BuyPlaneSeat[i] % 8;
                    gl.BuyPlaneSeatOption[i, 3] = (gl.BuyPlaneSeat[i] / 64) == 0 ? false : true;
                    gl.BuyPlaneSeatOption[i, 2] = ((gl.BuyPlaneSeat[i] % 64) / 32) == 0 ? false : true;
                    gl.BuyPlaneSeatOption[i, 1] = (((gl.BuyPlaneSeat[i] % 64) % 32) / 16) == 0 ? false : true;
                    gl.BuyPlaneSeatOption[i, 0] = ((((gl.BuyPlaneSeat[i] % 64) % 32) % 16) / 8) == 0 ? false : true;
                }

                int available_type = 0;
                int max_level = 1;

                // The game year is BASE_YEAR plus TurnNum / 12 with integer division. Before 1970
                // no option is allowed and the type is capped at 0. The 1970s allow option 0 and
                // types up to 1, and the 1980s options 0 to 1 and types up to 2. From 1990 every
                // option is kept, with types up to 3, or up to 4 from 2000.
                if ((int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 < 1970) {
                    available_type = 0;
                    max_level = 1;

                } else if ((int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 >= 1970 && (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 < 1980) {
                    available_type = 1;
                    max_level = 2;

                } else if ((int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 >= 1980 && (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 < 1990) {
                    available_type = 2;
                    max_level = 3;

                } else if ((int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 >= 1990) {
                    available_type = 4;

                    if ((int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12 < 2000) {
                        max_level = 4;
                    } else {
                        max_level = 5;
                    }
                }

                for (int i = 0; i < 3; i++) {
                    if (gl.BuyPlaneSeatType[i] > max_level-1) {
                        gl.BuyPlaneSeatType[i] = max_level - 1;
                    }
                    // Clears every option whose index is at or above available_type; with
                    // available_type 4 the loop does nothing.
                    for (int j = available_type; j < 4; j++) {
                        gl.BuyPlaneSeatOption[i, j] = false;
                    }
                }
            }
        }

        // Credit, engine, coating and quantity restart at zero whenever the plane configuration is
        // reset.
        gl.BuyPlaneTotalCredit = 0;
        gl.BuyPlaneCredit = 0;
        gl.BuyPlaneEngine = 0;
        gl.BuyPlaneCoating = 0;
        gl.BuyPlaneNum = 0;
    }

    public void closeSelf() {
        // The route view is only reactivated when it exists.
        if (g.make_route_vc != null) {
            g.make_route_vc.gameObject.SetActive(true);
        }

        gl.IsBuying = false;
        gl.IsOrdering = false;

        Destroy(this.gameObject);
    }

    public void BuyPlane()
    {
        gl.PlaySound_OpeningPage();
        gl.IsBuying = true;		
		selectLeftMenu(0);
	}

    public void LeasePlane()
    {
        gl.PlaySound_OpeningPage();
        gl.IsBuying = false;        
        selectLeftMenu(1);
    }

    public void Help()
    {
        gl.PlaySound_HelpButton();
        // Sets the help page number before the help view is created.
        gl.HelpNum = 7;
        GameObject obj = Resources.Load<GameObject>("SubView/HelpVC");
        Instantiate(obj);
    }
    
    public void Close()
    {
        if (gl.TutorialOn)
        {
            return;
        }
        else
        {
            closeSelf();
        }
	}
}
