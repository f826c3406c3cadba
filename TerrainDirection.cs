/// <summary>
/// Two values: Vertical is 0 and the default, Horizontal is 1.
/// </summary>
public enum TerrainDirection
{
    Vertical,
    Horizontal
}
