/*
 * Tracks which objects tagged "Rail" currently overlap this trigger: entering adds one entry,
 * leaving removes one occurrence, and Reset empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Board : MonoBehaviour
{
    public List<GameObject> ActiveRails = new List<GameObject>();
    
    public void Reset()
	{
        ActiveRails.Clear();
    }

    void OnTriggerEnter(Collider c)
    {
        print("Board hit: "+c.tag);
        if (c.collider.tag == "Rail")
        {
            ActiveRails.Add(c.gameObject);
        }
    }
    
    void OnTriggerExit(Collider c)
    {
        if (c.collider.tag == "Rail")
        {
            ActiveRails.Remove(c.gameObject);
        }
    }
}
