/// <summary>Language numbers as Global counts them (gl.Language).</summary>
public static class Language
{
    public const int ENGLISH = 0;
    public const int CHINESE_TRADITIONAL = 4;
    public const int CHINESE_SIMPLYFIED = 6;
}
