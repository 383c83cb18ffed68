/*
 * Runs the plane purchase screen. On Start it counts the models of each of 14 companies that are
 * in production this turn (time_production <= TurnNum < time_prod_end). It makes one button per
 * company that has any, seven reusable family buttons, and twelve reusable model rows. Choosing a
 * company refreshes the family buttons and selects a family, which in turn refills the model rows,
 * so company_idx and family_idx drive everything shown. Buttons carry their company, family or
 * model index in their GameObject name, and click handlers read it back from the EventSystem's
 * selected object. SelectModel checks cash and fleet size before opening the plane detail view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuyPlane : BaseObject
{
    public GameObject prefabCompanyScrollUnit;
    public RectTransform rectTrCompanyScrollLayer;
    public GameObject prefabFamilyUnit;
    public GameObject prefabModelUnit;
    public RectTransform rectTrModelScrollLayer;

    List<Transform> company_unit_list;
    int company_unit_height;

    List<int> company_list;
    int[] company_exist;
    List<int> family_list;
    BuyPlaneFamilyUnit[] buttonFamily;
    const int Button_Num = 7;

    List<Transform> model_unit_list;
    int model_unit_height;
    int model_count;
    const int Max_Model_Num = 12;

    int company_idx;
    int family_idx;

    private bool is_init;

    private enum REQUEST
    {
        EXPAND_PLANE_ORDER = 0
    }

    /// <summary>
    /// Clears the global purchase fields each time the screen is enabled, so no earlier order
    /// carries over.
    /// </summary>
    private void OnEnable()
    {
        gl.IsBuying = true;
        gl.IsRenovation = false;

        gl.BuyPlaneTotalCredit = 0;
        gl.BuyPlaneCredit = 0;
        gl.BuyPlaneEngine = 0;
        gl.BuyPlaneCoating = 0;
        gl.BuyPlaneNum = 0;
    }

    void Start()
    {
        company_list = new List<int>();
        // One counter per company index 0..13, counting that company's models in production this
        // turn.
        company_exist = new int[14];
        buttonFamily = new BuyPlaneFamilyUnit[Button_Num];
        family_list = new List<int>();
        model_unit_list = new List<Transform>();
        
        for (int i = 0; i < Global.PlaneModelNum; i++)
        {
            if (gl.PlaneInfo[i].time_production <= gl.TurnNum && gl.PlaneInfo[i].time_prod_end > gl.TurnNum)
            {
                company_exist[gl.PlaneInfo[i].company]++;
            }
        }
        for(int col = 0; col < 14; col++)
        {
            if (company_exist[col] > 0)
            {
                company_list.Add(col);
            }
        }

        // Must run before selectCompany so the first selection has a company and family.
        initIndex();

        company_unit_list = new List<Transform>();
        company_unit_height = (int)prefabCompanyScrollUnit.GetComponent<RectTransform>().rect.height + 8;
        model_unit_height = (int)prefabModelUnit.GetComponent<RectTransform>().rect.height + 15;
        setCompanyScrollView();
        drawCompanyScrollView();
        
        initFamilyButton();
        initModelScrollView();
        selectCompany();

        // Cleared only after the first selectCompany, so that call keeps the family chosen in
        // initIndex; later company clicks fall back to the first family.
        gl.IsBuyPlaneFromSeatOrUpgrade = false;
        gl.BuyPlaneIdx = 0;
    }

    /// <summary>
    /// When coming from the seat or upgrade flow, it uses the company and family of gl.BuyPlaneIdx.
    /// Otherwise it takes the first company, then the first of its 9 family slots, that has a named
    /// family with a model in production. If none is found, the indices stay 0.
    /// </summary>
    private void initIndex()
    {
        if(gl.IsBuyPlaneFromSeatOrUpgrade)
        {
            company_idx = gl.PlaneInfo[gl.BuyPlaneIdx].company;
            family_idx = gl.PlaneInfo[gl.BuyPlaneIdx].family;
        }
        else
        {
            for (int iC = 0; iC < 14; iC++)
            {
                for (int iF = 0; iF < 9; iF++)
                {
                    if (gl.PlaneFamily[iC, iF] != null)
                    {
                        for (int i = 0; i < Global.PlaneModelNum; i++)
                        {
                            if (gl.PlaneInfo[i].company == iC && gl.PlaneInfo[i].family == iF
                                && gl.PlaneInfo[i].time_production <= gl.TurnNum && gl.PlaneInfo[i].time_prod_end > gl.TurnNum)
                            {
                                company_idx = iC;
                                family_idx = iF;
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates one button per listed company, showing the normal and pressed tab sprites, named by
    /// company index so OnSelectCompany can parse it. The buttons are disabled during the tutorial.
    /// </summary>
    void setCompanyScrollView()
    {
        for (int i = 0; i < company_list.Count; i++)
        {
            GameObject prefab = Instantiate(prefabCompanyScrollUnit);
            prefab.GetComponent<BuyPlaneCompanyUnit>().imageCompany[0].sprite = Resources.Load<Sprite>("Sprite/Buy_plane/B_tab" + company_list[i]);
            prefab.GetComponent<BuyPlaneCompanyUnit>().imageCompany[1].sprite = Resources.Load<Sprite>("Sprite/Buy_plane/B_tab" + company_list[i] + "_dn");
            prefab.GetComponent<BuyPlaneCompanyUnit>().setSeleted(false);
            prefab.GetComponent<Button>().onClick.AddListener(OnSelectCompany);
            prefab.name = company_list[i].ToString();
            prefab.transform.SetParent(rectTrCompanyScrollLayer.transform, false);
            company_unit_list.Add(prefab.transform);
            if (gl.TutorialOn) { prefab.GetComponent<Button>().interactable = false; } // Tutorial

        }
    }

    /// <summary>
    /// Sizes the content to count * unit height and stacks the units downward. For example, with a
    /// 60-pixel prefab the step is 68, and the third unit sits at y = -136.
    /// </summary>
    void drawCompanyScrollView()
    {
        Vector2 sizeDelta = rectTrCompanyScrollLayer.sizeDelta;
        rectTrCompanyScrollLayer.sizeDelta = new Vector2(rectTrCompanyScrollLayer.sizeDelta.x, company_list.Count * company_unit_height);
        for (int i = 0; i < company_unit_list.Count; i++)
        {
            company_unit_list[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * company_unit_height);
        }
    }

    /// <summary>
    /// Reads the company index from the clicked button's name; clicking the company already
    /// selected does nothing.
    /// </summary>
    void OnSelectCompany()
    {
        gl.PlaySound_ClickButton();
        GameObject prefab = EventSystem.current.currentSelectedGameObject;
        int tmp = int.Parse(prefab.name);
        if (company_idx != tmp)
        {
            company_idx = tmp;
            selectCompany();
        }
    }

    /// <summary>
    /// Highlights only the button whose name matches company_idx, rebuilds the family buttons, and
    /// then selects a family.
    /// </summary>
    void selectCompany()
    {
        foreach (var item in company_unit_list)
        {
            int tmp = int.Parse(item.name);
            if (tmp == company_idx)
            {
                item.GetComponent<BuyPlaneCompanyUnit>().setSeleted(true);
            }
            else
            {
                item.GetComponent<BuyPlaneCompanyUnit>().setSeleted(false);
            }
        }
        updateFamilyButton();
        if (!gl.IsBuyPlaneFromSeatOrUpgrade)
        {
            family_idx = family_list[0];
        }
        selectFamily();
    }

    void initFamilyButton()
    {
        // Buttons are laid out horizontally from x = 384 with a step of prefab width + 2; with a
        // 100-pixel prefab, button 2 sits at x = 588.
        int width = (int)prefabFamilyUnit.GetComponent<RectTransform>().rect.width + 2;
        for (int i = 0; i < buttonFamily.Length; i++)
        {
            GameObject prefab = Instantiate(prefabFamilyUnit);
            Transform trPrefab = prefab.transform;
            trPrefab.SetParent(this.transform, false);
            trPrefab.GetComponent<RectTransform>().anchoredPosition = new Vector3(384 + i * width, -73.4f);
            trPrefab.GetComponent<Button>().onClick.AddListener(OnSelectFamily);
            buttonFamily[i] = trPrefab.GetComponent<BuyPlaneFamilyUnit>();
            if (gl.TutorialOn) { trPrefab.GetComponent<Button>().interactable = false; } // Tutorial
        }
    }

    /// <summary>
    /// Fills buttons in order for each of the 9 family slots that have a name and at least one
    /// model in production. Each button is named with the family index, not the button position.
    /// Unused buttons are hidden, and family_list keeps the shown family indices in order.
    /// </summary>
    void updateFamilyButton()
    {
        family_list.Clear();
        int idx = 0;
        for (int i = 0; i < 9; i++)
        {
            if (gl.PlaneFamily[company_idx, i] != null)
            {
                for (int j = 0; j < Global.PlaneModelNum; j++)
                {
                    if (gl.PlaneInfo[j].company == company_idx && gl.PlaneInfo[j].family == i
                        && gl.PlaneInfo[j].time_production <= gl.TurnNum && gl.PlaneInfo[j].time_prod_end > gl.TurnNum)
                    {
                        string text = gl.PlaneFamily[company_idx, gl.PlaneInfo[j].family] + " Family";
                        buttonFamily[idx].setText(text);
                        buttonFamily[idx].transform.name = i.ToString();
                        buttonFamily[idx].gameObject.SetActive(true);
                        family_list.Add(i);
                        idx++;
                        break;
                    }
                }
            }
        }
        for (int i = idx; i < Button_Num; i++)
        {
            buttonFamily[i].gameObject.SetActive(false);
        }
    }

    public void OnSelectFamily()
    {
        gl.PlaySound_ClickButton();
        GameObject prefab = EventSystem.current.currentSelectedGameObject;
        int tmp = int.Parse(prefab.name);
        if (family_idx != tmp)
        {
            family_idx = tmp;
            selectFamily();
        }
    }

    /// <summary>
    /// Only active buttons are compared, since hidden ones keep names from earlier companies.
    /// </summary>
    void selectFamily()
    {
        foreach (var item in buttonFamily)
        {
            if (item.gameObject.activeSelf)
            {
                int idx = int.Parse(item.transform.name);
                if (idx == family_idx)
                {
                    item.setSeleted(true);
                }
                else
                {
                    item.setSeleted(false);
                }
            }
        }

        updateModelScrollView();
    }

    /// <summary>
    /// Builds a fixed pool of Max_Model_Num rows once; updateModelScrollView shows and hides them
    /// instead of creating new ones.
    /// </summary>
    void initModelScrollView()
    {
        float width = prefabModelUnit.GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < Max_Model_Num; i++)
        {
            GameObject prefab = Instantiate(prefabModelUnit);
            BuyPlaneModelUnit unit = prefab.GetComponent<BuyPlaneModelUnit>();
            unit.buttonUnit.onClick.AddListener(SelectModel);
            prefab.transform.SetParent(rectTrModelScrollLayer.transform, false);
            prefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * model_unit_height);
            model_unit_list.Add(prefab.transform);
        }
        /* Tutorial */
        if (gl.TutorialOn)
        {
            rectTrModelScrollLayer.transform.parent.GetComponent<ScrollRect>().vertical = false;
        }
    }

    /// <summary>
    /// Hides every row, then re-activates rows in order for each matching model and names each row
    /// by model index. The content height is (model_count + 1) rows, so 3 models give 4 row
    /// heights, and the view scrolls back to the top.
    /// </summary>
    void updateModelScrollView()
    {
        for (int i = 0; i < Max_Model_Num; i++)
        {
            model_unit_list[i].gameObject.SetActive(false);
        }

        model_count = 0;
        for (int i = 0; i < Global.PlaneModelNum; i++)
        {
            if (gl.PlaneInfo[i].company == company_idx && gl.PlaneInfo[i].family == family_idx
                && gl.PlaneInfo[i].time_production <= gl.TurnNum && gl.PlaneInfo[i].time_prod_end > gl.TurnNum)
            {
                model_unit_list[model_count].gameObject.SetActive(true);
                model_unit_list[model_count].name = i.ToString();
                model_unit_list[model_count].GetComponent<BuyPlaneModelUnit>().updateUnit(i);
                model_count++;
            }
        }
        rectTrModelScrollLayer.sizeDelta = new Vector2(rectTrModelScrollLayer.sizeDelta.x, (model_count + 1) * model_unit_height);
        rectTrModelScrollLayer.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// The model index comes from the clicked row's name. Message 44 is shown when cash is below
    /// the price, and 73 when the plane count has reached MaxUserPlaneNum.
    /// </summary>
    public void SelectModel()
    {
        gl.PlaySound_ClickButton();
        GameObject prefab = EventSystem.current.currentSelectedGameObject;
        gl.BuyPlaneIdx = int.Parse(prefab.transform.name);

        if (gl.CompanyCash[0] < gl.PlaneInfo[gl.BuyPlaneIdx].price)
        {
            showMessageBox(2, 44);
        }
        else if (gl.PlaneNum[0] >= Global.MaxUserPlaneNum)
        {
            showMessageBox(2, 73);
        }
        else
        {
            g.order_plane_vc.setInitialPlaneConfiguration();

            Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
            // The order screen is hidden while the detail view is open.
            g.order_plane_vc.transform.gameObject.SetActive(false);

            /* Tutorial */
            if (gl.TutorialOn)
            {
                if (gl.TutorialIdx == TutorialStep.SELECT_BUY_PLANE_MODEL)
                {
                    SceneLoader.tutorialMgr.Next();
                }
            }
        }
    }
}
