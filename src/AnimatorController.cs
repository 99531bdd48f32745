/*
 * Each On and Off pair sets or clears the Animator bool "Hover" on one assigned button, so that
 * button's Animator controller decides what the hover state shows.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
	public GameObject PlayButton;
	public GameObject CreditsButton;
	public GameObject LeaderButtton;

	public void HoverCreditsOn () {
		CreditsButton.GetComponent<Animator>().SetBool("Hover", true);
	}
	
	public void HoverCreditsOff () {
		CreditsButton.GetComponent<Animator>().SetBool("Hover", false);
	}

	public void HoverPlayOn () {
		PlayButton.GetComponent<Animator>().SetBool("Hover", true);
	}
	
	public void HoverPlayOff () {
		PlayButton.GetComponent<Animator>().SetBool("Hover", false);
	}
}
