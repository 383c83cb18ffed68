/*
 * Holds the colours the views share as static fields, each built from red, green and blue in the
 * 0..1 range; the three-value Color constructor gives full alpha.
 */
using UnityEngine;

/// <summary>The colours the views paint their texts and images with.</summary>
public static class ImageColor
{
    /// <summary>
    /// Color is a struct, so these fields cannot be const; as static readonly fields they are built
    /// once, when the class is first used.
    /// </summary>
    public static readonly Color _Black = new Color(0f, 0f, 0f);
    public static readonly Color _White = new Color(1f, 1f, 1f);
    public static readonly Color _Gray = new Color(0.5f, 0.5f, 0.5f);
    public static readonly Color _Red = new Color(0.86f, 0.16f, 0.16f);
    public static readonly Color _Orange = new Color(1f, 0.55f, 0f);
    public static readonly Color _Yellow = new Color(1f, 0.84f, 0f);
    public static readonly Color _Green = new Color(0.13f, 0.6f, 0.2f);
    public static readonly Color _LightGreen = new Color(0.56f, 0.93f, 0.56f);
    public static readonly Color _Blue = new Color(0.12f, 0.3f, 0.8f);
    public static readonly Color _SkyBlue = new Color(0.3f, 0.65f, 0.95f);
    public static readonly Color _LightSkyBlue = new Color(0.53f, 0.81f, 0.98f);
}
