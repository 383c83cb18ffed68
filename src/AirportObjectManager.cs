/*
 * Registers itself as SceneLoader.AirportScene on Start, hiding main game objects and company
 * info; SetAirportObject toggles this object and, in airport view, refreshes the airport UI.
 */
using UnityEngine;

public class AirportObjectManager : MonoBehaviour
{
    public AirportUIManager _AirportUIManager;

    // Mono Methods
    void Start()
    {
        SceneLoader.AirportScene = this;
        SceneLoader.GameMainScene.SetGameMainObject(false, false);

        if (SceneLoader.MoneyVCmgr != null)
            SceneLoader.MoneyVCmgr.showCompanyInfo(false);
    }

    public void SetAirportObject(bool state)
    {
        this.gameObject.SetActive(state);

        if(SceneLoader.gl.IsAirportView)
            _AirportUIManager.updateTotalView();
    }

}
