/*
 * Shows a MovieTexture on this object's RawImage. Start begins playback, and Update hides the
 * image whenever the movie is not playing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (AudioSource))]
public class PlayMovie : MonoBehaviour 
{
	public MovieTexture movie;
	
	void Start() {
		GetComponent<RawImage>().texture = movie;
		movie.Play();
	}

	void Update() {
		if(!movie.isPlaying) {
			GetComponent<RawImage>().enabled = false;
		} else {
			GetComponent<RawImage>().enabled = true;
		}
	}
}
