/*
 * Exposes public settings (height, smoothing factors, a flat bottom, an orientation, a heightmap
 * with an ignore flag, and a JumpFilter) and draws an icon gizmo at its position in the editor.
 */
using UnityEngine;

public class TerrainModifier : MonoBehaviour
{
    public JumpFilter Filter;
    
    public float Height = 0.01f;
    public float SmoothnessT = 1.0f;
    public float SmoothWidthT=0.3f;
    public float SmoothLengthT =0.3f;
    
    public float FlatBottom;
    public TerrainDirection Orientation;
    
    public Texture2D Heightmap;
    public bool IgoneHeightmap;
    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {

    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, "platformIcon.tif");
    }
}
