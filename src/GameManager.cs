/*
 * Central scene controller. It exposes a static Instance set by the first GameManager to wake,
 * forwards UI button presses to the current car, switches the play, pause, crash and fuel-over GUI
 * objects, and saves collected coins. It also shows rewarded video ads that either refuel the car
 * or replace a crashed car, and enables the video buttons only while an ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	public AudioClip coinAudio;
	public AudioSource audioSource;
	public GameObject carPrefab;

	public GameObject playGUI;
	public GameObject pauseGUI;
	public GameObject playVideoButton;
	public GameObject playVideoButton2;
	public GameObject fuelOver;
	public GameObject crashGUI;

	public GameObject totoDown;

	/// <summary>
	/// Stays null until the first Awake runs, so Coin pickups depend on a GameManager already being
	/// awake.
	/// </summary>
	static GameManager manager = null;

	public int totlaCoins;

	private Text label_coins;



	// Use this for initialization
	void Start () {

		Time.timeScale = 1f;

		audioSource = gameObject.GetComponent<AudioSource> ();

	
		
	}



	public static GameManager Instance {
		get{
			return manager;
		}
	}

	/// <summary>
	/// Each handler finds the current CarScript on every press, so it still reaches a car that was
	/// replaced after a crash ad.
	/// </summary>
	public void AcceleratorPressed(){
		FindObjectOfType<CarScript>().Accelerate();
	}

	public void ReversePressed(){
		FindObjectOfType<CarScript>().Deccelerate();
	}

	public void AcceleratorReleased(){
		FindObjectOfType<CarScript>().AcceleratorReleased();
	}

	public void ReverseReleased(){
		FindObjectOfType<CarScript>().ReverseReleased();
	}

	public void PauseGame(){

		AdsManager.HideBanner ();
		AdsManager.ShowHeyzapInterstitial ();
		playGUI.SetActive (false);
		pauseGUI.SetActive (true);
		// A timeScale of 0 freezes physics and every timer driven by scaled time until ResumeGame
		// or a scene load resets it.
		Time.timeScale = 0;
	}

	public void ResumeGame(){

		AdsManager.HideBanner ();

		playGUI.SetActive (true);
		pauseGUI.SetActive (false);
		Time.timeScale = 1;
	}
		
		
	public void Restart(){
		// timeScale is global and outlives the scene load, so it is reset before reloading.
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel);

	}

	public void MainMenu(){
		
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}
		
	void Awake(){

		Time.timeScale = 1;


		// Only the first instance loads the saved total and needs an object tagged label_coins, or
		// the lookup fails.
		if (manager == null) {
			manager = GetComponent<GameManager>();
			totlaCoins = PlayerPrefs.GetInt ("coins");

			

			if (label_coins == null) {
				label_coins = GameObject.FindGameObjectWithTag ("label_coins").GetComponent<Text> ();
			}
			label_coins.text = totlaCoins.ToString ();


		}
			
	}

	/// <summary>
	/// Each coin is written to PlayerPrefs and saved at once, so the total survives quitting
	/// mid-run.
	/// </summary>
	public void AddCoins( int coins = 1){
		audioSource.PlayOneShot (coinAudio);

		totlaCoins += coins;

		if (label_coins == null) {
			label_coins = GameObject.FindGameObjectWithTag("label_coins").GetComponent<Text> ();
		}
		label_coins.text = totlaCoins.ToString ();
		 
		PlayerPrefs.SetInt ("coins", totlaCoins);
		PlayerPrefs.Save ();

	}


	float time = 0;

	public void WatchVideo(){
		ShowOptions options = new ShowOptions ();
		options.resultCallback = AdCallbackhanler;
		
		// When no ad is ready, nothing happens and no callback fires.
		if (Advertisement.IsReady ()) {
			Advertisement.Show (options);
		}
	}

	public void WatchVideoCrash(){
		Debug.Log ("Ad Finished. Rewarding player...");

		ShowOptions options = new ShowOptions ();
		options.resultCallback = AdCallbackhanlerCrash;
		
		if (Advertisement.IsReady ()) {
			Advertisement.Show (options);
		}
	}



	void AdCallbackhanler( ShowResult result){
		switch (result) {
		// Only a finished ad refuels. A skipped or failed ad leaves the fuel-over screen up.
		case ShowResult.Finished:
			Debug.Log ("Ad Finished. Rewarding player...");
			FindObjectOfType<CarScript>().Refuel();
			break;
		case ShowResult.Skipped:
			Debug.Log ("Ad Skipped");
			break;
		case ShowResult.Failed:
			Debug.Log ("Ad failed");
			break;
		}

	}

	void AdCallbackhanlerCrash( ShowResult result){
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("Ad Finished. Rewarding player...");

			// The crashed car is swapped for a fresh prefab 3 units higher, and Refuel on the new
			// car restores the play GUI and timeScale.
			GameObject temp = FindObjectOfType<CarScript>().gameObject;
			Vector3 pos = temp.transform.position;
			pos.y += 3;
			Destroy(temp);

			temp = Instantiate(carPrefab, pos , Quaternion.identity) as GameObject;
			temp.GetComponent<CarScript>().Refuel();

			break;
		case ShowResult.Skipped:
			Debug.Log ("Ad Skipped");
			break;
		case ShowResult.Failed:
			Debug.Log ("Ad failed");
			break;
		}
		
	}



	/// <summary>
	/// Readiness is polled once per second of scaled time. Time.deltaTime is 0 while timeScale is
	/// 0, so the buttons keep their last state on frozen screens.
	/// </summary>
	void Update(){
		time += Time.deltaTime;

		if (time < 1)
			return;

		time = 0;
		if (Advertisement.IsReady ()) {
			playVideoButton.GetComponent<Button>().interactable = true;
			playVideoButton2.GetComponent<Button>().interactable = true;
		} else {

			playVideoButton.GetComponent<Button>().interactable = false;
			playVideoButton2.GetComponent<Button>().interactable = false;
		}

	}
}
