/*
 * Keeps one scene-wide audio manager that holds the game's clips and plays one-shot effects on
 * request. The first instance becomes Instance and registers for game events. Any later copy
 * destroys its own object, so Instance keeps pointing at the first. Mission start begins the score
 * music on this object's AudioSource. A landing plays the landing sound at the rider's position
 * and adds a perfect-trick sound when the landing was flagged perfect.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager Instance = null;

    void Awake() {
        // A later copy leaves Instance unchanged and is destroyed without registering for events.
        if (Instance != null) {
            Destroy(gameObject);
        }
        else {
            Instance = this;
            GameEvents.AddListener(gameObject);
        }
    }

    public AudioClip RideClip;

    public AudioClip WindClip;

    public AudioClip LandingClip;

    public AudioClip JumpClip;

    public AudioClip FailClip;

    public AudioClip GateClip;

    public AudioClip ApplauseClip;

    public AudioClip TrickClip;

    public AudioClip PerfectTrickClip;

    public AudioClip FallClip;

    public AudioClip LandTrickClip;

    public AudioClip ScoreMusic01;

    public AudioClip BoostClip;

    public AudioClip ShowTrickClip;

    private bool IsPlayingMusic;

    private void OnStartMission() {
        // The isPlaying check keeps a repeated mission start from restarting music that is already
        // playing.
        if (!this.audio.isPlaying) {
            this.audio.clip = ScoreMusic01;
            this.audio.Play(2);
        }
    }

    private void OnLand(SnowboardController sc) {
        // PerfectLanding is set by SnowboardController.DetectLanding before it sends the OnLand
        // event.
        if (sc.Jump.CurrentJump.PerfectLanding == true) {
            PlayPerfectTrick();
        }
        PlayLanding(sc.transform.position);
    }
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void PlayShowTrickSound() {
        if (ShowTrickClip != null) {
            // Effects other than the landing play at the world origin.
            AudioSource.PlayClipAtPoint(ShowTrickClip, Vector3.zero);
        }
    }

    public void PlayGateSound() {
        if (GateClip != null) {
            AudioSource.PlayClipAtPoint(GateClip, Vector3.zero);
        }
    }

    public void PlayApplause() {
        if (ApplauseClip != null) {
            AudioSource.PlayClipAtPoint(ApplauseClip, Vector3.zero);
        }
    }

    public void PlayTrick() {
        if (TrickClip != null) {
            AudioSource.PlayClipAtPoint(TrickClip, Vector3.zero);
        }
    }

    public void PlayLanding(Vector3 pos) {
        // Plays LandTrickClip at the given position; the landing position comes from OnLand.
        if (LandTrickClip != null) {
            AudioSource.PlayClipAtPoint(LandTrickClip, pos);
        }
    }

    public void PlayPerfectTrick() {
        if (PerfectTrickClip != null) {
            AudioSource.PlayClipAtPoint(PerfectTrickClip, Vector3.zero);
        }
    }

    public void PlayFail() {
        if (FailClip != null) {
            AudioSource.PlayClipAtPoint(FailClip, Vector3.zero);
        }
    }
    public void PlayFall() {
        if (FallClip != null) {
            AudioSource.PlayClipAtPoint(FallClip, Vector3.zero);
        }
    }

    internal void PlayBoost() {
        if (BoostClip != null) {
            // The boost clip plays at half volume.
            AudioSource.PlayClipAtPoint(BoostClip, Vector3.zero, 0.5f);
        }
    }
}
