/*
 * Value type grouping a cell height, a Vector2 position and a flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public struct TerrainCell
{
    public float heightAtCell;
    public Vector2 position;
    /// <summary>
    /// False in any default-constructed cell.
    /// </summary>
    public bool isAdded;
}
