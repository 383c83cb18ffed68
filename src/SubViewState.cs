/// <summary>
/// ui_type for GameMainVC.addSubViewId: 1 is a full-screen view.
/// </summary>
public enum SubViewState
{
    Airport = 1
}
