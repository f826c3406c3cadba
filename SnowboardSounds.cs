/*
 * Plays a looping riding sound whose pitch, volume and pan follow the SnowboardController's
 * turning input, forward input and relative speed. It mutes while airborne, and the changes are
 * eased each frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(SnowboardController))]
public class SnowboardSounds : MonoBehaviour {

    private SnowboardController sc;
    private float volume;
    private float pitch;

    private float controlPoint;

	// Use this for initialization
	void Start () {
        sc = GetComponent<SnowboardController>();
        audio.loop = true;
        audio.clip = SoundManager.Instance.RideClip;
        audio.Play();
	}

	// Update is called once per frame
	void Update () {
        // Near standstill only the volume target drops; the mute state is left as it was.
        if (sc.Speed < 0.01) {
            volume = 0;
            
        }

        else if (sc.IsGrounded) {
            audio.mute = false;
            // For example, a full turn (1), a relative speed of 0.5 and full forward (1) give 0.8,
            // which means a pitch of 1.06 and a volume of 0.48.
            controlPoint = Mathf.Abs(sc.TurningInput.x) * 0.2f + sc.SkillInfo.x * 0.4f + sc.TurningInput.z * 0.4f;
            pitch = Mathf.Lerp(0.9f, 1.1f, controlPoint);
            volume = Mathf.Lerp(0.0f, 1.0f, controlPoint) * 0.6f;
            audio.pan = sc.TurningInput.x * -0.7f;
        }
        else {
            audio.mute = true;
            volume = 0;
            pitch = 1;
        }

        // Pitch eases at deltaTime per second, and volume eases ten times faster.
        audio.pitch = Mathf.Lerp(audio.pitch, pitch, Time.deltaTime);
        audio.volume = Mathf.Lerp(audio.volume, volume, Time.deltaTime * 10);
	
	}
}
