/*
 * Holds the central game state: score, combo multiplier, feedback sounds and the backlog watch.
 * Received signals become combinations and lost signals become error rows through decodeManager. A
 * decoded combination adds score and raises the multiplier, while a wrong key or a lost signal
 * resets it to 1. CheckBacklogState shows the alert while the queue is too long. If the queue
 * stays too long for three seconds, Update ends the game and freezes time until Play Again saves
 * the score and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GameManagerController : MonoBehaviour {

	public DecodeController decodeManager;
	public WaveGeneratorController waveManager;
	public ReceptorController receptor;
	public Text scoreText;
	public Text multiplierText;
	public Image losingAlertPanel;
	public bool receptorOpen = true;
	public GameObject PlayerName;
	public GameObject PanelLose;
	AudioSource bad;//AUDIO SOURCES
	AudioSource good;
	AudioSource combo;
	AudioSource decode;
	AudioSource glitch;
	AudioSource game;
	private int score;
	private int multiplier;
	private bool backlogCritical;
	private float backlogCriticalLoseTimer;
	private float backlogCriticalLoseDelay;

	// Use this for initialization
	void Start () {
		
		// Expects a child named "AudioClips" holding six named AudioSources. The game music starts
		// at the end of Start.
		Transform audioClips = transform.FindChild ("AudioClips");//AUDIO SOURCES
		bad = audioClips.FindChild("Bad").GetComponent<AudioSource>();
		good = audioClips.FindChild("Good").GetComponent<AudioSource>();
		combo = audioClips.FindChild("Combo").GetComponent<AudioSource>();
		decode = audioClips.FindChild("Decode").GetComponent<AudioSource>();
		glitch = audioClips.FindChild("Glitch").GetComponent<AudioSource>();
		game = audioClips.FindChild("Game").GetComponent<AudioSource>();

		backlogCritical = false;
		backlogCriticalLoseTimer = 0;
		backlogCriticalLoseDelay = 3;
		score = 0;
		multiplier = 1;
		scoreText.text = score.ToString();

		game.Play();
	}
	
	public void ReceiveSignal() {
		decodeManager.CreateCombination();
		good.Play();
	}

	public void LoseSignal() {
		ResetCombo();
		decodeManager.CreateError();
	}

	public void DecodeSignal() {
		// The integer Random.Range excludes its upper bound, so the base is 6 to 9. At multiplier
		// 3, a decode adds 18 to 27.
		score += Random.Range(6, 10) * multiplier;
		scoreText.text = score.ToString();
		// The pre-increment shows the multiplier for the next decode; for example, "x2" appears
		// after the first decode.
		multiplierText.text = "x" + (++multiplier);
		decode.Play();
	}
	
	public void FailDecode() {
		ResetCombo();
	}

	private void ResetCombo() {
		multiplier = 1;
		multiplierText.text = "x" + multiplier;
	}

	public void CheckBacklogState(int backlogCount) {
		// The backlog is critical only when the count exceeds maxBacklog. With maxBacklog 5, six
		// rows turn the alert on.
		backlogCritical = backlogCount > decodeManager.maxBacklog;
		if (backlogCritical) {
			Color imageColor = losingAlertPanel.color;
			imageColor.a = 0.3f;
			losingAlertPanel.color = imageColor;
		} else {
			// Returning to the limit or below resets the timer, so the next overflow gets a full
			// three seconds again.
			backlogCriticalLoseTimer = 0;
			Color imageColor = losingAlertPanel.color;
			imageColor.a = 0f;
			losingAlertPanel.color = imageColor;
		}
	}


	private void EndGame( ) {
		// A timeScale of 0 stops every Time.deltaTime-driven timer and movement. ButtonPlayAgain
		// restores it before reloading.
		Time.timeScale = 0;
		PanelLose.SetActive (true);
		Destroy(decodeManager.gameObject);
		Destroy(waveManager.gameObject);
	}

	public void ButtonPlayAgain(){
		// Saves the score first, while it still holds this run's value, before the scene reload
		// starts a fresh manager.
		LeaderBoardManager.Instance.SaveHighScore(PlayerName.GetComponent<Text>().text, score);
		Time.timeScale = 1;
		PanelLose.SetActive(false);
		SceneManager.LoadScene("GameScene");
	}

	// Update is called once per frame
	void Update () {
		if (backlogCritical) {
			backlogCriticalLoseTimer += Time.deltaTime;
			if (backlogCriticalLoseTimer >= backlogCriticalLoseDelay) {
				backlogCritical = false;
				EndGame();
			}
		}
	}
}
