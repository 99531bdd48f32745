/*
 * Runs the main menu. The panel buttons switch which of the menu, credits and high-score panels is
 * visible, and Play loads the scene named in GameSceneName. Start caches two child audio sources
 * and schedules the glitch sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonsController : MonoBehaviour
{
	public GameObject HighScorePanel;
	public GameObject CreditsPanel;
	public GameObject MenuPanel;
	public string GameSceneName;
	AudioSource intro;
	AudioSource glitch;

	// Use this for initialization
	public void Start () {
		// Expects a child named "AudioClips" holding "Intro" and "Glitch" AudioSources. If a child
		// is missing, FindChild returns null and these lines throw.
		Transform audioClips = transform.FindChild ("AudioClips");
		intro = audioClips.transform.FindChild("Intro").GetComponent<AudioSource>();
		glitch = audioClips.transform.FindChild("Glitch").GetComponent<AudioSource>();
		// Play(ulong delay) counts the delay in samples at a 44100 Hz reference, so this starts
		// the glitch sound about three seconds later.
		glitch.Play(44100 * 3);	
	}

	public void HighScoreButton(){
		HighScorePanel.SetActive(true);
		MenuPanel.SetActive(false);
		// The entries are spawned under the object named "HighScore". The panel is activated first
		// because GameObject.Find only finds active objects.
		LeaderBoardManager.Instance.ShowLeaderBoard();
	}

	public void CreditsButton(){
		CreditsPanel.SetActive(true);
		MenuPanel.SetActive(false);
	}

	public void Play(){
		SceneManager.LoadScene(GameSceneName);
	}

	public void BacktoMenu(){
		MenuPanel.SetActive(true);
		CreditsPanel.SetActive(false);
		HighScorePanel.SetActive(false);
	}
}
