/*
 * Keeps the queue of combinations waiting to be decoded. The game manager adds rows through
 * CreateCombination when a signal is received and through CreateError when one is lost. The first
 * non-error row is taken out of the queue as the spotlight row, and Update forwards arrow key
 * presses to it. When it is completed, CombinationCompleted pulls in the next one. Every queue
 * change reports the count to the game manager. Error rows hold a slot until the Update timer
 * clears them one at a time, every six seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecodeController : MonoBehaviour {
	
	private enum Keys {
		UP,
		DOWN,
		LEFT,
		RIGHT
	};

	public GameManagerController gameManager;
	public GameObject combinationPrefab;
	/// <summary>
	/// The number of queued rows the game tolerates. A longer queue turns on the losing alert, and
	/// this value also scales the backlog fade in CombinationController.
	/// </summary>
	public int maxBacklog;
	private List<GameObject> combinationBacklogList;
	private Vector3 spotlightPosition;
	/// <summary>
	/// The row being decoded. It is removed from combinationBacklogList, so the list holds only
	/// rows that are still waiting.
	/// </summary>
	private GameObject spotlightCombination;
	private int errorCount;
	private float errorTimer;
	private float errorDuration;

	// Use this for initialization
	void Start () {
		combinationBacklogList = new List<GameObject>();
		// Needs gameManager's waveManager and receptor to be assigned. The spotlight sits 4 units
		// above the receptor's circle radius, measured from the wave generator.
		spotlightPosition = gameManager.waveManager.transform.position;
		spotlightPosition.y += gameManager.receptor.radius + 4;
		spotlightCombination = null;
		errorCount = 0;
		errorTimer = 0;
		errorDuration = 6;
	}
	
	/// <summary>
	/// Returns the current spotlight row if there is one. Otherwise it removes the first non-error
	/// row, shifts the rest up and returns it. It returns null when only error rows, or none at
	/// all, remain.
	/// </summary>
	private GameObject getSpotLightCombination() {
		if (spotlightCombination != null) {
			return spotlightCombination;
		}
		for (int i = 0; i < combinationBacklogList.Count; ++i) {
			if (!combinationBacklogList[i].GetComponent<CombinationController>().error) {
				GameObject temp = combinationBacklogList[i];
				combinationBacklogList.RemoveAt(i);
				UpdateBacklogPositions();
				return temp;
			}
		}
		return null;
	}
	
	private void UpdateBacklogPositions() {
		for (int i = 0; i < combinationBacklogList.Count; ++i) {
			// Rows are placed by list index, so after a removal every later row moves up one slot
			// and its fade is recalculated.
			combinationBacklogList[i].GetComponent<CombinationController>().UpdateBacklogPosition(transform.position, i);
		}
	}
	
	public void CreateCombination() {
		GameObject combinationInstance = Instantiate(combinationPrefab, transform.position, transform.rotation);
		combinationInstance.transform.parent = transform;
		// The current queue count becomes the new row's slot, so the row lands at the end of the
		// backlog.
		combinationInstance.GetComponent<CombinationController>().Initialize(gameManager, combinationBacklogList.Count);
		combinationBacklogList.Add(combinationInstance);
		// With nothing in the spotlight, the first non-error row is pulled out at once. The first
		// combination of a game therefore appears immediately.
		if (spotlightCombination == null) {
			spotlightCombination = getSpotLightCombination();
			spotlightCombination.GetComponent<CombinationController>().SendSpotlightPosition(spotlightPosition);
		}
		gameManager.CheckBacklogState(combinationBacklogList.Count);
	}

	public void CreateError() {
		GameObject combinationInstance = Instantiate(combinationPrefab, transform.position, transform.rotation);
		combinationInstance.transform.parent = transform;
		combinationInstance.GetComponent<CombinationController>().InitializeError(gameManager, combinationBacklogList.Count);
		combinationBacklogList.Add(combinationInstance);
		// Counts the error rows still waiting for the Update timer to clear them.
		errorCount++;
		gameManager.CheckBacklogState(combinationBacklogList.Count);
	}

	/// <summary>
	/// Removes the first error row and shifts the others up. The method returns straight after
	/// RemoveAt, so the index change never skips a row.
	/// </summary>
	void ClearError() {
		errorCount--;
		for (int i = 0; i < combinationBacklogList.Count; ++i) {
			if (combinationBacklogList[i].GetComponent<CombinationController>().error) {
				Destroy(combinationBacklogList[i]);
				combinationBacklogList.RemoveAt (i);
				UpdateBacklogPositions();
				gameManager.CheckBacklogState(combinationBacklogList.Count);
				return;
			}
		}
	}
	
	public void CombinationCompleted() {
		spotlightCombination = null;
		// Clearing the field first makes getSpotLightCombination take a new row from the queue
		// instead of returning the finished one.
		spotlightCombination = getSpotLightCombination();
		if(spotlightCombination != null) {
			spotlightCombination.GetComponent<CombinationController>().SendSpotlightPosition(spotlightPosition);
		}
		// Counts the queue after the next combination has been pulled out of it.
		gameManager.CheckBacklogState(combinationBacklogList.Count);
		gameManager.DecodeSignal();
	}
	
	private void PressKey(int key) {
		if (spotlightCombination != null) {
			spotlightCombination.GetComponent<CombinationController>().PressKey(key);
		}
	}
	
	private void EndGame() {
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// The timer runs only while errors exist and restarts after each clear. Three errors
		// created together therefore take 18 seconds to clear.
		if (errorCount > 0) {
			errorTimer += Time.deltaTime;
			if (errorTimer >= errorDuration) {
				errorTimer = 0;
				ClearError();
			}
		}

		// The key values follow the Keys order, which matches the ints CombinationController
		// stores for its arrows.
		if (Input.GetKeyDown("up")) {
			PressKey((int)Keys.UP);
		}
		if (Input.GetKeyDown("down")) {
			PressKey((int)Keys.DOWN);
		}
		if (Input.GetKeyDown ("left")) {
			PressKey((int)Keys.LEFT);
		}
		if (Input.GetKeyDown ("right")) {
			PressKey((int)Keys.RIGHT);
		}
	}

}
