using UnityEngine;

public static class Vec2Fun
{
    /// <summary>
    /// The larger of the x and y distances, so a point is within 0.5 of a tile only inside its cell.
    /// </summary>
    public static float Max1DDis(Vector2 a, Vector2 b)
    {
        return Mathf.Max(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
    }
}
