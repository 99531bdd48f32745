/*
 * Makes this object's Text blink by switching it between empty and "_Press Any Key" every half
 * second in a coroutine. Each full cycle lasts one second and repeats while estaParpadeando stays
 * true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TextoParpadeo : MonoBehaviour {
	private Text textoParpadeante;
	string textoQueParpadea = "_Press Any Key";
	string textoEnBlanco = string.Empty;
	private bool estaParpadeando = true;
	// Use this for initialization
	void Start () {
		textoParpadeante = GetComponent<Text>();
		StartCoroutine (Parpadeo ());
	}

	public IEnumerator Parpadeo()
	{
		while (estaParpadeando) 
		{
			textoParpadeante.text = textoEnBlanco;
			yield return new WaitForSeconds (0.5f);
			textoParpadeante.text = textoQueParpadea;
			yield return new WaitForSeconds (0.5f);		
		}
	}
}
