using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The news (prefab SubView/NewsVC, SceneLoader.iNewsVC): the stored news, newest first, each
/// with its title and text from gl.NewsTitle / gl.NewsContent filled with its arguments (a plane
/// model, a city, a date, a company, as each kind of news carries them). Opening it reads the
/// month's new news.
/// </summary>
public class NewsVC : MonoBehaviour
{
    public RectTransform rectTrScrollLayer;
    public GameObject prefabNewsUnit;

    void Awake()
    {
        SceneLoader.iNewsVC = this;
    }

    void Start()
    {
        Global gl = g.gl;
        for (int i = 0; i < gl.NewsNum; i++)
        {
            Global.news news = gl.News[i];
            GameObject unit = Instantiate(prefabNewsUnit, rectTrScrollLayer, false);
            Text[] texts = unit.GetComponentsInChildren<Text>();
            texts[0].text = string.Format("{0}.{1}  {2}", (int)Global.Year_Range.BASE_YEAR + news.turn / 12, news.turn % 12 + 1, gl.NewsTitle[news.msg_index]);
            texts[1].text = string.Format(gl.NewsContent[news.msg_index], Arguments(gl, news));
        }
        gl.NewNewsCount = 0;
        if (g.game_main_vc != null)
        {
            g.game_main_vc.updateInstantButton();
        }
    }

    /// <summary>The three arguments as the news of that index shows them.</summary>
    private static object[] Arguments(Global gl, Global.news news)
    {
        int[] a = news.arg;
        int msg = news.msg_index;
        if (msg <= 2)
        {
            return new object[] { gl.PlaneInfo[a[0]].name, a[1], a[2] };
        }
        if (msg <= 15)
        {
            return new object[] { gl.City[a[0]].name, string.Format("{0}.{1}", (int)Global.Year_Range.BASE_YEAR + a[1] / 12, a[1] % 12 + 1), a[2] };
        }
        if (msg <= 17)
        {
            return new object[] { gl.City[a[0]].name, gl.City[a[1]].name, gl.CompanyName[a[2]] };
        }
        if (msg <= 20)
        {
            return new object[] { gl.City[a[0]].name, a[1], a[2] };
        }
        return new object[] { gl.CompanyName[a[0]], a[1], a[2] };
    }

    public void Close()
    {
        if (SceneLoader.iNewsVC == this)
        {
            SceneLoader.iNewsVC = null;
        }
        Destroy(gameObject);
    }
}
