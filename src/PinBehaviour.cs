/*
 * Plays a pin's impact clips on its AudioSource, the single-hit clip at low volume and the group
 * clip at full volume.
 */
using UnityEngine;

public class PinBehaviour : MonoBehaviour {

	private AudioSource myAudio;
	public AudioClip hitSound;
	public AudioClip allTogetherSound;

	void Awake()
	{
		myAudio = audio;
	}

	public void PlayHitSound()
	{
		audio.volume = 0.2f;
		
		audio.PlayOneShot(hitSound);
	}

	public void PlayAllTogetherSound()
	{
		audio.volume = 1.0f;
		
		audio.PlayOneShot (allTogetherSound);
	}
}
