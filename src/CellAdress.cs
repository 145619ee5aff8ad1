using UnityEngine;

/// <summary>
/// A map cell by its column and row; a cell's position is its lower-left corner.
/// </summary>
public struct CellAdress
{
    public int x;
    public int y;

    public CellAdress(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public void Set(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Rounds as LevelController does: adding 0.5 and truncating gives the nearest cell.
    /// </summary>
    public static CellAdress FromPosition(Vector2 position)
    {
        return new CellAdress((int)(position.x + 0.5f), (int)(position.y + 0.5f));
    }

    public static bool operator ==(CellAdress a, CellAdress b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(CellAdress a, CellAdress b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is CellAdress && this == (CellAdress)obj;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
