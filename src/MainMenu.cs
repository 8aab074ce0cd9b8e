/*
 * Freezes game time and shows ads on the menu. StartGame opens the Loading scene.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		Time.timeScale = 0;
		AdsManager.ShowAdmobInterstitial ();
		AdsManager.ShowBanner ();
	}
	

	public void StartGame(){
		Application.LoadLevel ("Loading");
	}
}
