using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Etc.Classes.Lang;

/// <summary>
/// The planes of one model, or of the whole fleet (gl.IsAllPlaneDetail), one row a plane in the
/// order the header buttons choose (prefab SubView/PlaneList/PlaneListDetailVC). gl.ItemOrder holds
/// each fleet slot's place: the listed planes take 0 to gl.OrderMaxNum - 1 and the others follow,
/// so SellPlane can keep it whole as it removes slots. A row opens the plane's PlaneDetailVC; the
/// renovation button sets the ranges of a whole model's refit in SetRenovationVC.
/// </summary>
public class PlaneListDetail : BaseObject
{
    private Lang lang_mgr;

    public Text textTitle;
    public Text textPlaneNum;
    /// <summary>buttonSort[i] sorts by i + 1; the sorts are 0 fleet order, 1 model name, 2 route
    /// (on a route, idle, on order), 3 remaining lifespan, 4 satisfaction, 5 value.</summary>
    public Button[] buttonSort;
    public Button buttonRenovation;
    public Button buttonBack;

    public GameObject prefabUnit;
    public RectTransform rectTrScrollLayer;

    private int[] plane;
    private int[] plane_at;
    private Transform[] rows;
    private int total_item_num;
    private int unit_height;

    protected override void Awake()
    {
        base.Awake();
        g.plane_list_detail_vc = this;
    }

    void Start()
    {
        lang_mgr = new Lang("language", "planelist_" + gl.Language);

        gl.PlaneListSortBy = gl.SavePlaneListSortBy;
        gl.PlaneListSortUp = gl.SavePlaneListSortUp;

        plane = new int[gl.PlaneNum[0]];
        total_item_num = 0;
        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            if (gl.IsAllPlaneDetail || gl.Plane[0, i].model == gl.SelectedModelIndex)
            {
                plane[total_item_num] = i;
                total_item_num++;
            }
        }
        plane_at = new int[total_item_num];

        if (gl.IsAllPlaneDetail)
        {
            textTitle.text = lang_mgr.getString("all_planes");
        }
        else
        {
            textTitle.text = gl.PlaneInfo[gl.SelectedModelIndex].name;
        }
        textPlaneNum.text = string.Format("{0}: {1}", lang_mgr.getString("plane_num"), total_item_num);
        for (int i = 0; i < buttonSort.Length; i++)
        {
            buttonSort[i].GetComponentInChildren<Text>().text = lang_mgr.getString("sort_" + (i + 1));
        }
        buttonRenovation.GetComponentInChildren<Text>().text = lang_mgr.getString("renovate_model");
        buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");

        // A model's refit needs a passenger model with planes to copy the seats from.
        SetGui.SetButton(buttonRenovation, !gl.IsAllPlaneDetail && total_item_num > 0 && gl.PlaneInfo[gl.SelectedModelIndex].classnum > 0);

        unit_height = (int)prefabUnit.GetComponent<RectTransform>().sizeDelta.y;
        rows = new Transform[total_item_num];
        for (int i = 0; i < total_item_num; i++)
        {
            GameObject row = Instantiate(prefabUnit);
            row.GetComponent<Button>().onClick.AddListener(SelectPlane);
            // The row's name is its place in the list, which SelectPlane parses back.
            row.name = i.ToString();
            row.transform.SetParent(rectTrScrollLayer.transform, false);
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * unit_height);
            rows[i] = row.transform;
        }
        rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, total_item_num * unit_height);

        GetOrder(gl.PlaneListSortBy);
        updateList();
    }

    void OnEnable()
    {
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), (int)Global.IdIndex.SUBVC_LIST);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    void OnDestroy()
    {
        if (g.plane_list_detail_vc == this)
        {
            g.plane_list_detail_vc = null;
        }
    }

    /// <summary>
    /// The sort's key: a higher key comes first, so the fleet order uses the slot negated.
    /// </summary>
    long sortKey(int idx, int sort_by)
    {
        switch (sort_by)
        {
            case 2:
                if (gl.Plane[0, idx].order_status > 0) return 0;
                return gl.Plane[0, idx].route_idx > 0 ? 2 : 1;
            case 3: return gl.Plane[0, idx].lifetime_left;
            case 4: return gl.Plane[0, idx].satisfaction;
            case 5: return gl.Plane[0, idx].value;
            default: return -idx;
        }
    }

    /// <summary>
    /// Whether plane a comes after plane b, b being later in the fleet; equal keys keep the fleet
    /// order.
    /// </summary>
    bool comesAfter(int a, int b, int sort_by)
    {
        if (sort_by == 1)
        {
            return string.CompareOrdinal(gl.PlaneInfo[gl.Plane[0, a].model].name, gl.PlaneInfo[gl.Plane[0, b].model].name) > 0;
        }
        return sortKey(a, sort_by) < sortKey(b, sort_by);
    }

    /// <summary>
    /// Ranks the listed planes by counting, for each, the planes before it, reverses the ranks when
    /// sorting up, then gives the unlisted slots the places after them.
    /// </summary>
    void GetOrder(int sort_by)
    {
        for (int i = 0; i < total_item_num; i++)
        {
            gl.ItemOrder[plane[i]] = 0;
        }
        for (int i = 0; i < total_item_num - 1; i++)
        {
            for (int j = i + 1; j < total_item_num; j++)
            {
                if (comesAfter(plane[i], plane[j], sort_by))
                {
                    gl.ItemOrder[plane[i]]++;
                }
                else
                {
                    gl.ItemOrder[plane[j]]++;
                }
            }
        }

        if (gl.PlaneListSortUp)
        {
            for (int i = 0; i < total_item_num; i++)
            {
                gl.ItemOrder[plane[i]] = total_item_num - gl.ItemOrder[plane[i]] - 1;
            }
        }

        int next = total_item_num;
        for (int k = 0, i = 0; k < gl.PlaneNum[0]; k++)
        {
            if (i < total_item_num && plane[i] == k)
            {
                i++;
            }
            else
            {
                gl.ItemOrder[k] = next++;
            }
        }
        gl.OrderMaxNum = total_item_num;

        gl.SavePlaneListSortBy = gl.PlaneListSortBy;
        gl.SavePlaneListSortUp = gl.PlaneListSortUp;
    }

    void updateList()
    {
        for (int i = 0; i < total_item_num; i++)
        {
            plane_at[gl.ItemOrder[plane[i]]] = plane[i];
        }

        for (int p = 0; p < total_item_num; p++)
        {
            int idx = plane_at[p];
            setText(rows[p], "Model", gl.PlaneInfo[gl.Plane[0, idx].model].name);
            setText(rows[p], "Route", PlaneDetail.StatusText(gl, lang_mgr, idx));
            setText(rows[p], "Lifespan", PlaneDetail.LifespanText(lang_mgr, gl.Plane[0, idx].lifetime_left));
            setText(rows[p], "Satisfaction", gl.Plane[0, idx].satisfaction / 10 + "%");
            setText(rows[p], "Value", Currency.currencyDollorK(gl.Plane[0, idx].value));
        }
    }

    void setText(Transform row, string column, string text)
    {
        row.Find(column).GetComponent<Text>().text = text;
    }

    public void SortItem(int tag)
    {
        gl.PlaySound_SortingButton();

        // The same header again turns the order round.
        if (gl.PlaneListSortBy == tag)
        {
            gl.PlaneListSortUp = !gl.PlaneListSortUp;
        }
        gl.PlaneListSortBy = tag;

        GetOrder(gl.PlaneListSortBy);
        updateList();
    }

    public void SelectPlane()
    {
        gl.PlaySound_OpeningPage();

        int place = int.Parse(EventSystem.current.currentSelectedGameObject.name);
        gl.SelectedPlaneIndex = plane_at[place];
        gl.ItemOrderIndex = place;
        gl.IsPlaneDetailFromSelectPlanes = false;

        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
        Destroy(gameObject);
    }

    public void Renovation()
    {
        gl.PlaySound_OpeningSubMenu();
        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/SetRenovationVC"));
    }

    /// <summary>
    /// SetRenovation's OK: the model's refit starts from the seats of its first plane.
    /// </summary>
    public void OKFromSetRenovation()
    {
        gl.PlaySound_OpeningPage();
        gl.IsRenovation = true;
        gl.IsSelectSeatFromPlaneDetail = false;
        gl.SelectedPlaneIndex = plane[0];
        PlaneDetail.SetSeatFromPlane(gl, plane[0]);
        gl.BuyPlaneIdx = gl.SelectedModelIndex;

        Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
        Destroy(gameObject);
    }

    /// <summary>
    /// Back to the alarms when opened from one, else to the fleet by model.
    /// </summary>
    public void Back()
    {
        gl.PlaySound_ClosingPage();
        if (gl.IsPlaneListDetailFromAlarm)
        {
            gl.IsPlaneListDetailFromAlarm = false;
        }
        else
        {
            Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListVC"));
        }
        Destroy(gameObject);
    }
}
