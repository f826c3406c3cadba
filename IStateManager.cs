using UnityEngine;

public class IStateManager : MonoBehaviour
{
 


    // Use this for initialization
	void Awake () {
        GameEvents.AddListener(this.gameObject);
		
	}
	
    void Start()
    {


      
    }

	// Update is called once per frame
	void Update () {
	
	}
}
