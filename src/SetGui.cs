using UnityEngine.UI;

/// <summary>Enables or disables a button for presses; its visibility is left to the caller.</summary>
public static class SetGui
{
    public static void SetButton(Button button, bool enable)
    {
        button.interactable = enable;
    }

    public static void SetButtonEnable(Button button)
    {
        SetButton(button, true);
    }

    public static void SetButtonDisable(Button button)
    {
        SetButton(button, false);
    }
}
