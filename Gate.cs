/*
 * A course gate that the rider takes at most once per reset. Take marks it, hides its renderer,
 * raises GateTaken and plays a sound; an end-zone gate also raises OnHitEndZone. OnReset, run at
 * Start and on scene reset, makes it takeable and visible again.
 */
using UnityEngine;

public class Gate : MonoBehaviour 
{
    public bool Taken = false;
    public bool IsEndZone = false;


    void Awake()
    {
        // Only end-zone gates register with GameEvents. Other gates are reset through
        // Course.ResetScene instead.
        if (IsEndZone)
        {
            GameEvents.AddListener(gameObject);
        }
    }

    public void OnResetScene()
    {
        OnReset();
    }

    void Start()
    {
        OnReset();
    }

    public void OnReset()
    {
        Taken = false;
        renderer.enabled = true;
    }

    void Update()
    {
    
    }

    public void Take(SnowboardController sc)
    {
        // Repeated contacts before a reset do nothing, so each event and the sound fire once.
        if (Taken == false)
        {
            Taken = true;

            GameEvents.SendEvent(GameEventType.GateTaken, this);
            renderer.enabled = false;
            SoundManager.Instance.PlayGateSound();

            if (IsEndZone)
            {
                GameEvents.SendEvent(GameEventType.OnHitEndZone, sc);
            }
        }
    }
    void OnTriggerEnter(Collider c)
    {
    }
}
