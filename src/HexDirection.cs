/// <summary>
/// The six sides of a pointy-top hex, clockwise from north-east; Hex keeps its neighbours at these
/// indices.
/// </summary>
public enum HexDirection
{
    NE, E, SE, SW, W, NW
}
