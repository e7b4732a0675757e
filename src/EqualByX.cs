using UnityEngine;
using System.Collections;

/// <summary>
/// A class that compares values within a given margin.
/// </summary>

public static class EqualUtils
{
    /// <summary>
    /// Compares two colors margin by margin. Colors do not have a System.Comparer overload.
    /// </summary>
    /// <returns><c>true</c>, if margin was determined, <c>false</c> otherwise.</returns>
    /// <param name="p_color">P_color.</param>
    /// <param name="p_target">P_target.</param>
    /// <param name="p_margin">P_margin.</param>
    public static bool ByMargin(Color p_color, Color p_target, float p_margin)
    {
        // Bounds are inclusive on every channel, alpha included, e.g. 0.45 and 0.5 with a margin
        // of 0.05 match.
        if ((p_color.r <= p_target.r + p_margin && p_color.r >= p_target.r - p_margin) &&
            (p_color.g <= p_target.g + p_margin && p_color.g >= p_target.g - p_margin) &&
            (p_color.b <= p_target.b + p_margin && p_color.b >= p_target.b - p_margin) &&
            (p_color.a <= p_target.a + p_margin && p_color.a >= p_target.a - p_margin))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares two vectors margin by margin.
    /// </summary>
    /// <returns><c>true</c>, if margin was determined, <c>false</c> otherwise.</returns>
    /// <param name="p_base">P_base.</param>
    /// <param name="p_target">P_target.</param>
    /// <param name="p_margin">P_margin.</param>
    public static bool ByMargin(Vector3 p_base, Vector3 p_target, float p_margin)
    {
        // Bounds are inclusive on each axis; every axis must be within the margin.
        if ((p_base.x <= p_target.x + p_margin && p_base.x >= p_target.x - p_margin) &&
            (p_base.y <= p_target.y + p_margin && p_base.y >= p_target.y - p_margin) &&
            (p_base.z <= p_target.z + p_margin && p_base.z >= p_target.z - p_margin))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares two floats margin by margin.
    /// </summary>
    /// <returns><c>true</c>, if margin was determined, <c>false</c> otherwise.</returns>
    /// <param name="p_base">P_base.</param>
    /// <param name="p_target">P_target.</param>
    /// <param name="p_margin">P_margin.</param>
    public static bool ByMargin(float p_base, float p_target, float p_margin)
    {
        // Inclusive on both ends, e.g. 2.5 against 2 with a margin of 0.5 returns true.
        if (p_base <= p_target + p_margin && p_base >= p_target - p_margin)
        {
            return true;
        }

        return false;
    }
}

/// <summary>
/// A structure that functions much like a Vector3, except    <para/>
/// it does not hold a Z value. This is used for calculating  <para/>
/// movement through the game's coordinate system (X and Y).
/// </summary>
public struct Vector2Int
{
    /// <summary>
    /// Integer coordinates on the game grid, x horizontal and y vertical.
    /// </summary>
    public int x;
    public int y;

    public Vector2Int(int p_x, int p_y)
    {
        x = p_x;
        y = p_y;
    }
}
