/*
 * Shows the build-or-remove panel for one facility of the selected airport, chosen by
 * gl.SelectedFacility: 4 is the cargo warehouse, 5 the maintenance depot and 6 the lounge.
 * updateView reads that facility's flag from gl.UserAirport, and setFacilityInfo sets isBuild and
 * the button face from it. Build decides whether the toggle is allowed, and response writes the
 * inverted flag, refreshes the open screens and destroys the panel.
 */
using UnityEngine;
using Etc.Classes.Lang;
using UnityEngine.UI;

public class BuildSubManager : BaseObject {

    private enum REQUEST { REQUEST_FACILITY }

    /// <summary>
    /// Looked up only when gl.IsAirportView is set; Close and response use it only under the same
    /// check.
    /// </summary>
    private AirportUIManager _AirportUIManager;

    public Image imageTitle;
    public Sprite spriteCargo, spriteMaintenance, spriteLounge;
    public Text textTitle;

    public Image imageIcon1;
    public Text textMonthlyCostText;
    public Text textMonthlyCost;

    public Image imageIcon2;
    public Text textBuildCostText;
    public Text textBuildCost;

    public Button buttonBuild;
    public Sprite spriteBuild, spriteRemove;

    private bool isBuild;

    private void Start() {
        if (gl.IsAirportView) {
            _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        }

        updateView();
        updateText();
    }

    private void updateView() {
        // Any other value of SelectedFacility leaves the title image, cost and button unchanged.
        if (gl.SelectedFacility == 4) {
            imageTitle.sprite = spriteCargo;
            textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].warehouse_cost) + "K";
            setFacilityInfo(gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse);
        } else if (gl.SelectedFacility == 5) {
            imageTitle.sprite = spriteMaintenance;
            textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].mnt_depot_cost) + "K";
            setFacilityInfo(gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].mnt_depot);
        } else if (gl.SelectedFacility == 6) {
            imageTitle.sprite = spriteLounge;
            textMonthlyCost.text = Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].lounge_cost) + "K";
            setFacilityInfo(gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].lounge);
        }
    }

    public void updateText() {
        if (gl == null)
            return;

        Lang lang = new Lang("language", "buildsub_" + gl.Language.ToString());

        // The title key depends on the facility number, for example title_5.
        textTitle.text = lang.getString("title_" + gl.SelectedFacility.ToString());
        textMonthlyCostText.text = lang.getString("monthlycost");
    }

    /// <summary>
    /// A positive state counts as built: the cost label shows the running text centred, and the
    /// button switches to the remove sprite with gray text. Zero or less clears the label and shows
    /// a white build button. isBuild records which case applied, for use by Build and response.
    /// </summary>
    private void setFacilityInfo(int _state) {
        Lang lang = new Lang("language", "buildsub_" + gl.Language);
        if (_state > 0) {
            textBuildCostText.text = string.Empty;
            imageIcon2.gameObject.SetActive(false);
            textBuildCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            textBuildCost.alignment = TextAnchor.MiddleCenter;
            textBuildCost.text = lang.getString("running");
            textBuildCost.font = textBuildCostText.font;
            buttonBuild.image.sprite = spriteRemove;
            buttonBuild.transform.Find("Text").GetComponent<Text>().text = lang.getString("remove");
            buttonBuild.transform.Find("Text").GetComponent<Text>().color = ImageColor._Gray;
            isBuild = true;
        } else {
            textBuildCostText.text = string.Empty;
            imageIcon2.gameObject.SetActive(false);
            textBuildCost.text = string.Empty;
            buttonBuild.image.sprite = spriteBuild;
            buttonBuild.transform.Find("Text").GetComponent<Text>().text = lang.getString("build");
            buttonBuild.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
            isBuild = false;
        }
    }

    public void Build() {
        gl.PlaySound_ClickButton();
        // The action is the opposite of the current state: 1 builds, 0 removes.
        int do_build = isBuild ? 0 : 1;

        string sendData = Global.GetRequestID().ToString() + "` " + gl.SelectedCityforAirport.ToString()
                    + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.SelectedFacility.ToString()
                    + "` " + do_build.ToString() + "` " + gl.UserID + "` " + gl.Passwd;

        // Removing a built warehouse is refused while any route in gl.Route[0, ...] with classify
        // equal to 1 has either end at this city and airport.
        if (gl.SelectedFacility == 4) {
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse > 0) {
                byte flag = 0;
                for (int i = 0; i < gl.RouteNum[0]; i++) {
                    if (gl.Route[0, i].classify == 1) {
                        // && binds tighter than ||, so the test reads as: the first end matches,
                        // or the second end matches.
                        if (gl.Route[0, i].city[0] == gl.SelectedCityforAirport && gl.Route[0, i].airport[0] == gl.SelectedAirportforAirport ||
                            gl.Route[0, i].city[1] == gl.SelectedCityforAirport && gl.Route[0, i].airport[1] == gl.SelectedAirportforAirport) {
                            flag = 1;
                            break;
                        }
                    }
                }
                if (flag == 1) {
                    showMessageBox(2, 59);
                } else {
                    response(REQUEST.REQUEST_FACILITY);
                }
            } else {
                response(REQUEST.REQUEST_FACILITY);
            }
        } else
            response(REQUEST.REQUEST_FACILITY);
    }

    public void Close() {
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;
            if (gl.IsAirportView) {
                // Only the warehouse and depot panels reset the camera on close.
                if (gl.SelectedFacility == 4 || gl.SelectedFacility == 5) {
                _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().resetCameraPosition();
                }
            }

        Destroy(gameObject);
    }

    private void response(REQUEST request_idx) {
        if (request_idx == REQUEST.REQUEST_FACILITY) {
            // Recomputed from isBuild, giving the same value Build used.
            int do_build = isBuild ? 0 : 1;

            if (gl.SelectedFacility == 4) {
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse = do_build;
            } else if (gl.SelectedFacility == 5) {
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].mnt_depot = do_build;
            } else if (gl.SelectedFacility == 6) {
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].lounge = do_build;
            }

            if (gl.IsAirportView) {
                _AirportUIManager.updateTotalView();
                // For the warehouse and the depot the camera is moved with setBusinessObject after
                // the view refresh.
                if (gl.SelectedFacility == 4 || gl.SelectedFacility == 5) {
                    _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setBusinessObject();
                }
            }

            // Runs UpdateView on g.make_route_vc when that reference is set.
            if (g.make_route_vc != null)
                g.make_route_vc.UpdateView();
            
            // The panel closes itself after every applied request.
            gl.IsAirportSubView = false;
            Destroy(gameObject);
        }
    }
}
