/*
 * Starts an async load of the Game scene and shows its progress in the bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Loading : MonoBehaviour {

	public Image loadingBar;
	 
	private AsyncOperation async;

	void OnEnable(){
		// WaitForSeconds uses scaled time, so with timeScale left at 0 by the menu the coroutine
		// would never resume.
		Time.timeScale = 1;
		StartCoroutine (StartGame ());
	}

	IEnumerator StartGame(){

		yield return new WaitForSeconds (0.1f);
		async = Application.LoadLevelAsync ("Game");
		async.allowSceneActivation = true;

	}

	void Update(){
		if (async != null && !async.isDone && loadingBar != null) {
			loadingBar.fillAmount = async.progress;
		}
	}
}
