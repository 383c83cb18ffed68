/// <summary>
/// Message box kind passed as an int: 2 is the error/notice box with one OK button.
/// </summary>
public enum MessageBoxType
{
    OK = 2
}
