/*
 * When enabled, hides the play GUI. After 3 seconds it freezes time, shows an interstitial ad and
 * the crash GUI, then disables itself.
 */
using UnityEngine;

public class TotoDown : MonoBehaviour {

	public GameObject gamePlayUI;
	public GameObject crashUI;
	GameManager manager;

	void OnEnable(){

		manager = FindObjectOfType<GameManager> ();
		manager.playGUI.SetActive (false);
		Invoke ("GameOver", 3f);

	}

	void GameOver(){
		Time.timeScale = 0;
		AdsManager.ShowAdmobInterstitial ();
		manager.crashGUI.SetActive (true);
		gameObject.SetActive (false);
	}
}
