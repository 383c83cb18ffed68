using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

/// <summary>
/// The fleet by model (prefab SubView/PlaneList/PlaneListVC): one row a model the company has,
/// in model order. A row, or the all-planes button, opens the plane list of PlaneListDetailVC.
/// </summary>
public class PlaneList : BaseObject
{
    private Lang lang_mgr;

    public Text textTitle;
    public Text[] textColumn;
    public Button buttonAll;
    public Button buttonBack;

    public ScrollViewController scrollView;

    /// <summary>
    /// One row a model, as PlaneListUnit reads it: 0 the model, 1 its delivered planes, 2 those
    /// of them on no route, 3 its planes on order, 4 its leased planes (value 0).
    /// </summary>
    public int[,] inventory = new int[0, 5];
    private int total_item_num;

    void Start()
    {
        lang_mgr = new Lang("language", "planelist_" + gl.Language);

        textTitle.text = lang_mgr.getString("fleet");
        for (int i = 0; i < textColumn.Length; i++)
        {
            textColumn[i].text = lang_mgr.getString("column_" + i);
        }
        buttonAll.GetComponentInChildren<Text>().text = lang_mgr.getString("all_planes");
        buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");

        setInventory();

        scrollView.Init(transform.root.GetComponent<Canvas>(), this, (int)ScrollViewController.COLUMN.ONE, total_item_num);
    }

    void OnEnable()
    {
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), (int)Global.IdIndex.SUBVC_LIST);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    void setInventory()
    {
        int[,] count = new int[Global.PlaneModelNum, 4];
        bool[] owned = new bool[Global.PlaneModelNum];
        total_item_num = 0;
        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            int model = gl.Plane[0, i].model;
            if (!owned[model])
            {
                owned[model] = true;
                total_item_num++;
            }
            if (gl.Plane[0, i].order_status > 0)
            {
                count[model, 2]++;
            }
            else
            {
                count[model, 0]++;
                if (gl.Plane[0, i].route_idx == -1)
                {
                    count[model, 1]++;
                }
            }
            if (gl.Plane[0, i].value == 0)
            {
                count[model, 3]++;
            }
        }

        inventory = new int[total_item_num, 5];
        int row = 0;
        for (int model = 0; model < Global.PlaneModelNum; model++)
        {
            if (owned[model])
            {
                inventory[row, 0] = model;
                for (int j = 0; j < 4; j++)
                {
                    inventory[row, j + 1] = count[model, j];
                }
                row++;
            }
        }
    }

    /// <summary>
    /// Opens the planes of the row's model, or of the whole fleet for row -1.
    /// </summary>
    public void TabList(int row)
    {
        gl.PlaySound_ClickButton();

        if (row < 0)
        {
            gl.SelectedModelIndex = -1;
            gl.IsAllPlaneDetail = true;
        }
        else
        {
            gl.SelectedModelIndex = inventory[row, 0];
            gl.IsAllPlaneDetail = false;
        }
        gl.IsPlaneListDetailFromAlarm = false;

        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
        Destroy(gameObject);
    }

    public void Back()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }
}
