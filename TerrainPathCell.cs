/*
 * Value type with the same three fields, in the same order, as TerrainCell.
 */
using UnityEngine;

public struct TerrainPathCell
{
    public float heightAtCell;
    public Vector2 position;
    public bool isAdded;
}
