using UnityEngine;

/// <summary>The title screen (scene "Title", object TitleVC).</summary>
public class TitleManager : BaseObject
{
    public void ShowFullButton(bool visible) { }
    public void updateView() { }
    public void loadRegisterNicknameVC(bool visible) { }
}
