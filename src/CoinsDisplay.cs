/*
 * Refreshes the label with the coin total stored in PlayerPrefs, at once and then every second.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsDisplay : MonoBehaviour {

	public Text coinsLabel;

	// Use this for initialization
	void Start () {

		InvokeRepeating ("CoinsUpdate", 0f , 1f);
		
	}
	

	private void CoinsUpdate(){

		coinsLabel.text = PlayerPrefs.GetInt ("coins").ToString ();

	}

}
