using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading view (Prefabs/Misc/LoadingVC) shown while data loads, a turn runs, or a new game
/// runs its first months: the progress of a load and the date as the months pass.
/// </summary>
public class LoadingMgr : MonoBehaviour
{
    public Text textProgress;
    public Text textDate;

    void Update()
    {
        updateDate();
    }

    public void initProgress()
    {
        setProgress(0f);
    }

    /// <summary>progress runs 0..1, e.g. 0.25 shows "25%".</summary>
    public void setProgress(float progress)
    {
        textProgress.text = string.Format("{0}%", (int)(Mathf.Clamp01(progress) * 100f));
    }

    public void updateDate()
    {
        Global gl = g.gl;
        textDate.text = string.Format("{0}.{1}", (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12, gl.TurnNum % 12 + 1);
    }
}
