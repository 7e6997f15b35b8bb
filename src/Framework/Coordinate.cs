using System;
using UnityEngine;

/// <summary>
/// A board cell: x is the column (left to right), y the row (bottom to top).
/// Two points with the same x and y are equal.
/// </summary>
public class Point
{
    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static bool operator ==(Point a, Point b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Point && this == (Point)obj;
    }

    public override int GetHashCode()
    {
        return (x * 397) ^ y;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1})", x, y);
    }
}

/// <summary>
/// Board geometry in the puzzle's local space: cells of sizeX by sizeY, the whole width by height
/// board centred on the origin, column x to the right and row y upward (blocks fall toward y 0).
/// </summary>
public static class Coordinate
{
    public static int width = 9;
    public static int height = 9;
    public static float sizeX = 1f;
    public static float sizeY = 1f;

    public static float size
    {
        get { return sizeX; }
    }

    public static Vector3 PuzzleToWorld(Point point)
    {
        return PuzzleToWorld(point.x, point.y);
    }

    public static Vector3 PuzzleToWorld(float x, float y)
    {
        return new Vector3((x - (width - 1) / 2f) * sizeX, (y - (height - 1) / 2f) * sizeY, 0f);
    }

    /// <summary>
    /// The cell holding a local position. Positions off the board give cells outside 0..width-1
    /// or 0..height-1; callers check the range.
    /// </summary>
    public static Point WorldToPuzzle(Vector3 local)
    {
        return new Point((int)Math.Floor(local.x / sizeX + width / 2f), (int)Math.Floor(local.y / sizeY + height / 2f));
    }
}
