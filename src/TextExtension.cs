using UnityEngine;
using UnityEngine.UI;

public static class TextExtension
{
  /// <summary>
  /// Sets the text value of a Text component and truncates with ellipsis ("...") if the value too long.
  /// </summary>
  /// <param name="textComponent"></param>
  /// <param name="value"></param>
  public static void SetTextWithEllipsis(this Text textComponent, string value)
  {
    if (string.IsNullOrEmpty(value))
    {
      value = string.Empty;
    }

    var textGenerator = new TextGenerator();
    RectTransform rt = textComponent.GetComponent<RectTransform>();
    TextGenerationSettings generationSettings = textComponent.GetGenerationSettings(rt.rect.size);
    textGenerator.Populate(value, generationSettings);

    // Number of characters that fit in the component
    int visibleCharacterCount = textGenerator.characterCountVisible;

    string displayText = value;
    // With 10 characters visible, a longer value shows its first 7 and then "...".
    if (value.Length > visibleCharacterCount)
    {
      if (visibleCharacterCount > 3)
      {
				displayText = value.Substring(0, visibleCharacterCount - 3);
      }
      else
      {
        // With three or fewer visible, the ellipsis goes on past the fitting width.
        displayText = value.Substring(0, visibleCharacterCount);
      }
      displayText += "...";
    }

    textComponent.text = displayText;
  }
}
