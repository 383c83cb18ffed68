namespace TMPro
{
    internal static class Namespace { }
}
