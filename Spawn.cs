using UnityEngine;

public class Spawn : MonoBehaviour
{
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
        Gizmos.DrawIcon(this.transform.position, "attractorIcon.tif");
    }
}
