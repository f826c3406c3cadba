/*
 * Loops the wind clip on the required AudioSource and each frame eases volume and pitch toward one
 * shared target, which is higher while the rider is airborne and rises with SkillInfo.x.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class WindManager : MonoBehaviour {
	
	float volume;
	float pitch;
	
	// Use this for initialization
	void Start () {
		this.audio.loop = true;
		this.audio.clip = SoundManager.Instance.WindClip;
		this.audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
		if (!Player.SC.IsGrounded) { 
			volume = 0.6f;
		}
		else {
			volume = 0.3f;
		}
		
		// Lerp clamps its factor to 0..1, so this adds 0 to 0.4: airborne with SkillInfo.x 0.5
		// gives 0.8.
		volume += Mathf.Lerp(0.0f, 0.4f, Player.SC.SkillInfo.x);
		pitch = volume;
		
		audio.pitch = Mathf.Lerp(audio.pitch, pitch, Time.deltaTime);
		audio.volume = Mathf.Lerp(audio.volume, volume, Time.deltaTime);
	}
}
