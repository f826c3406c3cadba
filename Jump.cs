/*
 * Editor-only marker: the object destroys itself at Start, leaving just a skull gizmo icon in the
 * Scene view.
 */
using UnityEngine;



[RequireComponent(typeof(Collider))]
public class Jump : MonoBehaviour 
{
    public bool IsLanding = false;
    public bool IsKick = false;

    void Start()
    {
        Destroy(gameObject);
    }

    void Update()
    {
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Skull And Crossbones Icon.tif");
    }
}
