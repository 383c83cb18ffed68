using UnityEngine;

/// <summary>The loading view (Prefabs/Misc/LoadingVC) shown while data loads or a new game runs its first turns.</summary>
public class LoadingMgr : MonoBehaviour
{
    public void initProgress() { }
    public void setProgress(float progress) { }
    public void updateDate() { }
}
