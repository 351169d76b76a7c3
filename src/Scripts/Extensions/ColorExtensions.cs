using UnityEngine;

public static class ColorExtensions
{
    public static Color SetA(this Color color, float a)
    {
        return new Color(color.r, color.g, color.b, a);
    }

    public static Color Change(this Color color, float? r = null, float? g = null, float? b = null, float? a = null)
    {
        return new Color(r ?? color.r, g ?? color.g, b ?? color.b, a ?? color.a);
    }

    // The text wrapped in a rich-text colour tag of the given colour.
    public static string NameColor(Color color, string text)
    {
        Color32 c = color;
        return $"<color=#{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}>{text}</color>";
    }
}
