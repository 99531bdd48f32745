/*
 * Handles one arrow combination, which is either four random arrows in a backlog row or an error
 * row with no arrows. DecodeController creates it and calls Initialize or InitializeError. It then
 * shifts the row with UpdateBacklogPosition and moves it into the spotlight with
 * SendSpotlightPosition. There, PressKey checks the arrows one by one. Completing all of them
 * reports to the decode manager and destroys the row. A wrong key resets the combo, shows the fail
 * sprite and ignores input for 0.2 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombinationController : MonoBehaviour {

	/// <summary>
	/// The order matches the key ints stored in arrowTypeList: 0 UP, 1 DOWN, 2 LEFT, 3 RIGHT.
	/// </summary>
	private enum Keys {
		UP,
		DOWN,
		LEFT,
		RIGHT
	};

	public GameObject arrowPrefab;
	public Sprite backlogIdle;
	public Sprite backlogUpcoming;
	public Sprite backlogError;
	public Sprite spotlightIdle;
	public Sprite spotlightSuccess;
	public Sprite spotlightFail;
	/// <summary>
	/// True for rows built by InitializeError. DecodeController skips these when it picks the
	/// spotlight row and removes them in ClearError.
	/// </summary>
	public bool error;
	private GameManagerController gameManager;
	private List<GameObject> arrowList;
	private List<SpriteRenderer> arrowSpriteList;
	private List<int> arrowTypeList;
	/// <summary>
	/// Index in arrowTypeList of the next arrow the player must match.
	/// </summary>
	private int currentKey;
	/// <summary>
	/// Set after a wrong key and cleared by ResetCombination, so key presses during the fail flash
	/// are ignored.
	/// </summary>
	private bool justFailed;
	private float backlogSeparation;

	// Use this for initialization
	void Start () {
		currentKey = 0;
		justFailed = false;
	}

	public void Initialize(GameManagerController gameManager, int id) {
		this.gameManager = gameManager;
		arrowList = new List<GameObject>();
		arrowSpriteList = new List<SpriteRenderer>();
		arrowTypeList = new List<int>();
		int combinationLength = 4;
		backlogSeparation = 1.6f;
		error = false;

		Vector3 newPosition = transform.position;
		// Each backlog slot sits backlogSeparation lower than the last. For example, id 2 moves
		// the row 3.2 units below its spawn position.
		newPosition.y -= id * backlogSeparation;
		transform.position = newPosition;
		
		for (int i = 0; i < combinationLength; ++i) {
			int key = Random.Range(0,4);
			
			// Arrows are centered on the row. With a separation of 1.6, the x offsets for i = 0 to
			// 3 are -2.4, -0.8, 0.8 and 2.4.
			GameObject arrowInstance = Instantiate(arrowPrefab, new Vector3(-1.5f * backlogSeparation + transform.position.x + i * backlogSeparation, transform.position.y, 0), Quaternion.identity);
			arrowInstance.transform.parent = transform;
			arrowList.Add(arrowInstance);
			arrowSpriteList.Add(arrowInstance.GetComponent<SpriteRenderer>());
			arrowTypeList.Add(key);
			
			switch (key) {
			case 0://UP
				arrowInstance.transform.rotation = Quaternion.Euler(0, 0, 90);
				break;
			case 1://DOWN
				arrowInstance.transform.rotation = Quaternion.Euler(0, 0, 270);
				break;
			case 2://LEFT
				arrowInstance.transform.rotation = Quaternion.Euler(0, 0, 180);
				break;
			case 3://RIGHT
				arrowInstance.transform.rotation = Quaternion.Euler(0, 0, 0);
				break;
			}
		}

	}

	public void InitializeError(GameManagerController gameManager, int id) {
		this.gameManager = gameManager;
		arrowList = new List<GameObject>();
		arrowSpriteList = new List<SpriteRenderer>();
		arrowTypeList = new List<int>();
		backlogSeparation = 1.6f;
		error = true;

		Vector3 newPosition = transform.position;
		newPosition.y -= id * backlogSeparation;
		transform.position = newPosition;

		// An error row never fills arrowList, so only the row's own sprite, swapped to the error
		// image, shows in the backlog.
		gameObject.GetComponent<SpriteRenderer>().sprite = backlogError;
	}
	
	public void SendSpotlightPosition(Vector3 spotlightPosition) {
		// Hides the row background and spreads the arrows 3 units apart around the spotlight, at
		// offsets -4.5, -1.5, 1.5 and 4.5.
		gameObject.GetComponent<SpriteRenderer>().enabled = false;
		float separation = 3;
		for (int i = 0; i < arrowList.Count; ++i) {
			arrowList[i].transform.position = new Vector3(-1.5f * separation + spotlightPosition.x + i * separation, spotlightPosition.y, 0);
			arrowSpriteList[i].sprite = spotlightIdle;
		}
	}
	
	public void UpdateBacklogPosition(Vector3 parentPosition, int id) {
		parentPosition.y -= id * backlogSeparation;
		transform.position = parentPosition;
		for (int i = 0; i < arrowList.Count; ++i) {
			arrowList[i].transform.position = new Vector3(-1.5f * backlogSeparation + transform.position.x + i * backlogSeparation, transform.position.y, 0);
			Color arrowColor = arrowSpriteList[i].color;
			// Fades rows that are further back. Alpha falls from 1 at id 0 to 0.2 at id
			// maxBacklog; for example, id 5 with maxBacklog 10 gives 1 - 0.8 * 0.5 = 0.6.
			arrowColor.a = 1 - 0.8f * ((float)id / gameManager.decodeManager.maxBacklog);
			arrowSpriteList[i].color = arrowColor;
		}
		
	}
	
	public void ResetCombination() {
		justFailed = false;
		// Runs 0.2 seconds after a wrong key. It puts every arrow back to the idle spotlight
		// sprite and lets PressKey accept input again.
		for (int i = 0; i < arrowSpriteList.Count; ++i) {
			arrowSpriteList[i].sprite = spotlightIdle;
		}
	}
	
	public void PressKey(int key) {
		if (justFailed) {
			return;
		}
		if (key == arrowTypeList[currentKey]) {
			arrowSpriteList[currentKey++].sprite = spotlightSuccess;
			if (currentKey >= arrowTypeList.Count) {
				gameManager.decodeManager.CombinationCompleted();
				for (int i = 0; i < arrowList.Count; ++i) {
					Destroy (arrowList[i]);
				}
				Destroy (gameObject);
			}
		} else {
			// A wrong key marks the current arrow as failed and restarts matching from the first
			// arrow.
			arrowSpriteList[currentKey++].sprite = spotlightFail;
			currentKey = 0;
			justFailed = true;
			gameManager.FailDecode();
			// Invoke finds ResetCombination by name. If that method is renamed, the reset never
			// runs and justFailed stays true, locking the row.
			Invoke ("ResetCombination", 0.2f);
		}
	}

}
