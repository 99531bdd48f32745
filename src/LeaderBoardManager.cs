/*
 * Keeps a top-10 leaderboard in PlayerPrefs, under the keys "HighScore" + rank + "score" and
 * "HighScore" + rank + "name" for ranks 1 to 10. One instance survives scene loads, and Instance
 * creates it on demand if none exists. SaveHighScore reads the stored entries, inserts the new
 * score in descending order and writes back the first ten. ShowLeaderBoard spawns one text line
 * per stored entry under the "HighScore" object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderBoardManager : MonoBehaviour 
{
	public Text highScoreText;
	private static LeaderBoardManager m_instance = null;
	const int LeaderboardLength = 10;

	public static LeaderBoardManager Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new GameObject("LeaderBoardManager").AddComponent<LeaderBoardManager>();
			return m_instance;
		}
	}
	
	/// <summary>
	/// Keeps the first instance and destroys any later one, such as a copy placed in a reloaded
	/// scene.
	/// </summary>
	void Awake(){
		if (m_instance == null)
			m_instance = this;
		else if(m_instance != this)
			Destroy(gameObject);
		DontDestroyOnLoad(gameObject);
	}

	public void SaveHighScore(string name, int score){
		if(score == 0){
			return;
		}

		List<Scores> tempScoreList = new List<Scores>();

		// Reading stops at the first missing rank, so entries must be stored without gaps from
		// rank 1.
		for(int i = 1; i <= LeaderboardLength && PlayerPrefs.HasKey("HighScore" + i + "score"); ++i) {
			Scores newScore = new Scores();
			newScore.score = PlayerPrefs.GetInt("HighScore" + i + "score");
			newScore.name = PlayerPrefs.GetString("HighScore" + i + "name");
			tempScoreList.Add(newScore);
		}

		Scores currentScore = new Scores();
		currentScore.name = name;
		currentScore.score = score;
		if (tempScoreList.Count == 0) {
			tempScoreList.Add(currentScore);
		} else {
			// Inserts the new score before the first stored score it beats, so ties rank below
			// older entries. If it beats none and fewer than ten entries exist, it is appended.
			// With ten entries and no score beaten, it is dropped.
			for(int i = 1; i <= tempScoreList.Count && i <= LeaderboardLength; ++i) {
				if(score > tempScoreList[i - 1].score) {
					tempScoreList.Insert(i - 1, currentScore);
					break;
				} else if (i == tempScoreList.Count && i < LeaderboardLength) {
					tempScoreList.Add(currentScore);
					break;
				}
			}
		}
		// Writing stops at rank ten, so an entry pushed to rank 11 by an insert is not saved.
		for(int i = 1; i <= LeaderboardLength && i <= tempScoreList.Count; ++i) {
			PlayerPrefs.SetString("HighScore" + i + "name", tempScoreList[i - 1].name);
			PlayerPrefs.SetInt("HighScore" + i + "score", tempScoreList[i - 1].score);
		}
	}

	public void ShowLeaderBoard() {
		GameObject textObject = Resources.Load("HighScoreText") as GameObject;
		highScoreText = textObject.GetComponent<Text>();

		GameObject parent = GameObject.Find("HighScore");

		for(int i = 1; i <= LeaderboardLength && PlayerPrefs.HasKey("HighScore" + i + "score"); ++i) {
			Scores score = new Scores();
			score.score = PlayerPrefs.GetInt("HighScore" + i + "score");
			score.name = PlayerPrefs.GetString("HighScore" + i + "name");
			// Each rank sits 40 units lower than the last: rank 1 at y -240 and rank 3 at y -320.
			Text newText = Instantiate(highScoreText, new Vector3(0, -200 - i * 40, 0), Quaternion.identity);
			newText.transform.SetParent(parent.transform, false);
			newText.text = score.name + ": " + score.score;
		}
	}
	
	public void ClearLeaderBoard() {
		for(int i = 1; i <= LeaderboardLength && PlayerPrefs.HasKey("HighScore" + i + "score"); ++i) {
			PlayerPrefs.DeleteKey("HighScore" + i + "name");
			PlayerPrefs.DeleteKey("HighScore" + i + "score");
		}
	}

	void OnApplicationQuit() {
		// Writes any pending PlayerPrefs changes to disk when the application quits.
		PlayerPrefs.Save();
	}

}
public class Scores
{
	public int score;
	public string name;
}
