/*
 * Extends DialogManager and registers its GameObject with GameEvents in Awake, so its OnStartScene
 * and OnLand receivers match event names that other scripts send.
 */
using UnityEngine;

public class TrickStateManager : DialogManager
{
    private void Awake()
    {
        GameEvents.AddListener(this.gameObject);
    }

    // Use this for initialization
    public void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {

    }

    public void OnStartScene()
    {
    }
	
    public void OnLand(SnowboardController sc)
    {
    }
}
