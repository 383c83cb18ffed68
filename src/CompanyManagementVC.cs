/*
 * Hosts three tabs: human resources, investment and M&A. Only one tab's view is active at a time,
 * and the window title comes from that tab's language table. Those views set SvcInvestChanged or
 * HumanDataChanged when they hold unsaved edits. Switching tabs or closing first requests one
 * pending save instead of acting, and the actual switch or close is left to a later call of
 * changeTab. While enabled, the screen is registered with the main game view by its instance ID
 * and is removed from it when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class CompanyManagementVC : MonoBehaviour
{

    public Text textTitle;
    
    public HumanVC _HumanVC;
    public InvestmentVC _InvestmentVC;
    public MnA _MnAVC;

    public LeftSideButton[] buttonTab = new LeftSideButton[3];   

    /// <summary>
    /// Index of the tab to show. OnClose sets it to -1 so that changeTab closes the screen instead.
    /// </summary>
    int selected_tab = 0;

    public bool SvcInvestChanged
    {get;set;}

    public bool HumanDataChanged
    {get;set;}

    void Start()
    {
        g.company_management_vc = this;
        // The M&A tab is disabled for every company other than index 0.
        if(g.gl.CompanyIndex>0)
            buttonTab[2].disable();
        // Opens on the human tab; OnTab also plays the click sound.
        OnTab(0);
    }

    void OnEnable()
    {
        g.game_main_vc.addSubViewId(this.gameObject.GetInstanceID(), 1);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(this.gameObject.GetInstanceID());
    }

    public void OnTab( int btn_idx )
    {
        selected_tab = btn_idx;

        g.gl.PlaySound_ClickButton();

		// Only one save is requested per call. If both flags are set, the investment save goes
		// first and HumanDataChanged stays set until the next call.
		if( SvcInvestChanged )
		{
			SvcInvestChanged = false;
			_InvestmentVC.requestServiceInvestChange();
		}
		else if( HumanDataChanged )
		{
			HumanDataChanged = false;
			_HumanVC.requestHumanDataChange();
		}
		else
		{
			changeTab();
		}
    }

    public void changeTab()
    {
        // A value of -1 set by OnClose means the pending saves are followed by closing the screen
        // rather than switching tabs.
        if (selected_tab == -1)
        {
            OnClose();
        }
        else
        {
            _HumanVC.gameObject.SetActive(false);
            _InvestmentVC.gameObject.SetActive(false);
            _MnAVC.gameObject.SetActive(false);

            // Every tab is cleared before the chosen one is selected, so exactly one tab appears
            // selected.
            for (int i = 0; i < 3; i++)
                buttonTab[i].deselect();
            buttonTab[selected_tab].select();

            if (selected_tab == 0)
            {
                _HumanVC.gameObject.SetActive(true);
                Lang lang_mgr = new Lang("language", "human_" + g.gl.Language);
                textTitle.text = lang_mgr.getString("title");
            }
            else if (selected_tab == 1)
            {
                _InvestmentVC.gameObject.SetActive(true);
                Lang lang_mgr = new Lang("language", "investment_" + g.gl.Language);
                textTitle.text = lang_mgr.getString("title");
            }
            else
            {
                _MnAVC.gameObject.SetActive(true);
                Lang lang_mgr = new Lang("language", "mna_bidding_" + g.gl.Language);
                textTitle.text = lang_mgr.getString("mna_list");
            }
        }
    }

    public void OnHelp()
    {
        SceneLoader.gl.PlaySound_HelpButton();
        // Each tab opens its own help page number; every index other than 0 and 1 gets the M&A
        // page.
        if (selected_tab == 0)
            SceneLoader.gl.HelpNum = 15;
        else if (selected_tab == 1)
            SceneLoader.gl.HelpNum = 14;
        else
            SceneLoader.gl.HelpNum = 13;

        Instantiate(Resources.Load("SubView/HelpVC"));
    }

    public void OnClose()
    {
		if( SvcInvestChanged )
		{
			// Marks that the screen should close once the pending saves finish. Each flag is
			// cleared so a save is requested only once.
			selected_tab = -1;
			SvcInvestChanged = false;
			_InvestmentVC.requestServiceInvestChange();
		}
		else if( HumanDataChanged )
		{
			selected_tab = -1;
			HumanDataChanged = false;
			_HumanVC.requestHumanDataChange();
		}
		else
		{
			g.gl.PlaySound_ClosingPage();
			Destroy(this.gameObject);
		}
    }
}
