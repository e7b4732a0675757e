using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extension methods shared by the scripts.
/// </summary>
public static class Extensions
{
    public static bool IsCloseTo(this float p_base, float p_target, float p_margin)
    {
        return EqualUtils.ByMargin(p_base, p_target, p_margin);
    }

    public static bool IsCloseTo(this Color p_base, Color p_target, float p_margin)
    {
        return EqualUtils.ByMargin(p_base, p_target, p_margin);
    }

    public static bool IsCloseTo(this Vector3 p_base, Vector3 p_target, float p_margin)
    {
        return EqualUtils.ByMargin(p_base, p_target, p_margin);
    }

    /// <summary>
    /// Puts a space before each capital after the first character, e.g. "EnemiesDefeated" gives
    /// "Enemies Defeated".
    /// </summary>
    public static string SplitUppercase(this string p_text)
    {
        string result = string.Empty;
        for (int i = 0; i < p_text.Length; i++)
        {
            if (i > 0 && char.IsUpper(p_text[i]))
                result += " ";
            result += p_text[i];
        }
        return result;
    }

    /// <summary>
    /// With p_onlyWhenChanged the text is written only when it differs from the current one.
    /// </summary>
    public static void SetText(this Text p_text, string p_value, bool p_onlyWhenChanged = false)
    {
        if (!p_onlyWhenChanged || p_text.text != p_value)
            p_text.text = p_value;
    }

    /// <summary>
    /// Scales the colour so its brightest channel equals p_high, keeping the hue and alpha. Black
    /// stays black.
    /// </summary>
    public static Color ClampKeepColorHigh(this Color p_color, float p_high)
    {
        float max = Mathf.Max(p_color.r, Mathf.Max(p_color.g, p_color.b));
        if (max <= 0)
            return p_color;
        float scale = p_high / max;
        return new Color(p_color.r * scale, p_color.g * scale, p_color.b * scale, p_color.a);
    }

    /// <summary>
    /// A random opaque colour; the given colour is not used.
    /// </summary>
    public static Color RandomColor(this Color p_color)
    {
        return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
    }

    public static Color ChangeAlphaValue(this Color p_color, float p_alpha)
    {
        p_color.a = p_alpha;
        return p_color;
    }

    /// <summary>
    /// Enables or disables every renderer on the object and its active children.
    /// </summary>
    public static void SetRenderersInChildren(this GameObject p_object, bool p_enabled)
    {
        foreach (Renderer rend in p_object.GetComponentsInChildren<Renderer>())
            rend.enabled = p_enabled;
    }

    public static Color[] GetColors(this Material[] p_materials)
    {
        Color[] colors = new Color[p_materials.Length];
        for (int i = 0; i < p_materials.Length; i++)
            colors[i] = p_materials[i].color;
        return colors;
    }
}
