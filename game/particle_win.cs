/*
 * Plays the attached particle system on request and records that in playing, which Start clears.
 */
using UnityEngine;

[System.Serializable]
public class particle_win : MonoBehaviour {
	private bool playing;
	public virtual void Start () {
		this.playing=false;
	}

	public virtual void StartPlaying () {
		this.particleSystem.Play();
		this.playing=true;
	}
}
