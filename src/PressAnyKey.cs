/*
 * On any key press, shows the menu panel and deactivates this object, which also stops its Update.
 */
using UnityEngine;

public class PressAnyKey : MonoBehaviour 
{
	public GameObject MenuPanel;

	void Update() 
	{
		if (Input.anyKeyDown) 
		{
			KeyPressed();
		}
	}

	private void KeyPressed()
	{
		MenuPanel.SetActive (true);
		gameObject.SetActive (false);
	}
}
