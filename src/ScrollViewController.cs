using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pooled list every list screen uses: a fixed number of rows (instances of unitPrefab under
/// rectTrScrollLayer) shows the items from position StartMainIdx on. An order gives each item's
/// position (order[item] = position, as the screens' GetOrder computes it). Each row gets
/// ScrollViewUnit.Init(controller) once and UpdateUnit(item) for each item it shows; rows past the
/// item count are hidden.
/// </summary>
public class ScrollViewController : MonoBehaviour
{
    /// <summary>Pool sizes: a one-column list pools as many rows as the other one-column lists.</summary>
    public enum COLUMN { ONE = 18 }

    public GameObject unitPrefab;
    public RectTransform rectTrScrollLayer;
    public float rowHeight = 40f;

    private ScrollViewUnit[] units = new ScrollViewUnit[0];
    private int[] item_at;
    private int item_count;
    private int start_main_idx;

    public int StartMainIdx
    {
        get { return start_main_idx; }
        set { start_main_idx = Mathf.Clamp(value, 0, Mathf.Max(0, item_count - units.Length)); }
    }

    public float AnchorPositionY
    {
        get { return rectTrScrollLayer.anchoredPosition.y; }
        set
        {
            rectTrScrollLayer.anchoredPosition = new Vector2(rectTrScrollLayer.anchoredPosition.x, value);
            StartMainIdx = rowHeight > 0 ? (int)(value / rowHeight) : 0;
        }
    }

    public int ItemCount { get { return item_count; } }

    public void Init(Canvas canvas, MonoBehaviour controller, int pooled_rows, int total = 0, int[] order = null)
    {
        foreach (ScrollViewUnit old in units)
        {
            Destroy(old.gameObject);
        }
        units = new ScrollViewUnit[pooled_rows];
        for (int i = 0; i < pooled_rows; i++)
        {
            GameObject row = Instantiate(unitPrefab, rectTrScrollLayer, false);
            units[i] = row.GetComponent<ScrollViewUnit>();
            units[i].Init(controller);
        }
        SetOrder(order);
        item_count = order != null ? order.Length : total;
        start_main_idx = 0;
        DrawScrollView();
    }

    private void SetOrder(int[] order)
    {
        item_at = null;
        if (order == null)
        {
            return;
        }
        item_at = new int[order.Length];
        for (int item = 0; item < order.Length; item++)
        {
            item_at[order[item]] = item;
        }
    }

    public void SetItemOrder(int[] order)
    {
        SetOrder(order);
        item_count = order.Length;
        StartMainIdx = start_main_idx;
        DrawScrollView();
    }

    /// <summary>Shows the items again in the order already set.</summary>
    public void SetItemOrder()
    {
        DrawScrollView();
    }

    /// <summary>Lays the rows out from the scroll position, then fills them.</summary>
    public void DrawScrollView()
    {
        rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, item_count * rowHeight);
        for (int i = 0; i < units.Length; i++)
        {
            ((RectTransform)units[i].transform).anchoredPosition = new Vector2(0f, -(start_main_idx + i) * rowHeight);
        }
        UpdateScrollView();
    }

    /// <summary>Fills the shown rows with their items, never past the item count.</summary>
    public void UpdateScrollView()
    {
        for (int i = 0; i < units.Length; i++)
        {
            int pos = start_main_idx + i;
            bool shown = pos < item_count;
            units[i].gameObject.SetActive(shown);
            if (shown)
            {
                units[i].UpdateUnit(item_at != null ? item_at[pos] : pos);
            }
        }
    }

    /// <summary>The player scrolls the list so that the given position is the first row shown.</summary>
    public void ScrollTo(int position)
    {
        AnchorPositionY = position * rowHeight;
        DrawScrollView();
    }
}
