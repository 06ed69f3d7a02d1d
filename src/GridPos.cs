/*
 * Pairs two integer grid coordinates; the Vector2 constructor truncates toward zero, and Equals
 * compares against a Vector2's components exactly.
 */
using UnityEngine;

public struct GridPos
{
    public int x;
    public int y;

    public GridPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public GridPos(Vector2 v)
    {
        x = (int)v.x;
        y = (int)v.y;
    }

    public bool Equals(Vector2 p)
    {
        return x == p.x && y == p.y;
    }

    public Vector2 toVector2()
    {
        return new Vector2(x, y);
    }

    public override string ToString()
    {
        return "[X:" + x + "  Y:" + y + "]";
    }
}
