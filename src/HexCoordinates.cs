/*
 * Cube hex coordinates: X and Z are stored, and Y is derived so that X + Y + Z is always 0.
 */
using UnityEngine;

[System.Serializable]
public struct HexCoordinates
{
    public int X { get; private set; }
    public int Z { get; private set; }
    public int Y { get { return -X - Z; } }

    public HexCoordinates(int x, int z)
    {
        X = x;
        Z = z;
    }

    public static HexCoordinates FromOffsetCoordinates(int x, int z)
    {
        // Offset (3, 4) gives X = 3 - 4/2 = 1, Z = 4 and Y = -5.
        return new HexCoordinates(x - z / 2, z);
    }

    public override string ToString()
    {
        return "(" +
            X.ToString() + ", " + Y.ToString() + ", " + Z.ToString() + ")";
    }
    public string ToLabel()
    {
        return X.ToString() + "\n" + Y.ToString() + "\n" + Z.ToString();
    }
}
