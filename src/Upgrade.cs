/*
 * Shop row for the upgrade stored under upgradeKey. The level 0–9 shows as 1/10–10/10, and the
 * button buys the next level for upgradeCost[level+1] when the saved coins cover it. At the top
 * level the button is disabled and the cost label removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Upgrade : MonoBehaviour {

	public GameObject insufficientCoins;

	public Button upgradeButton;
	public Text upgradeLabel;
	public Text costLabel;
	public string upgradeKey;
	public int[] upgradeCost;

	private int upgradeIndex;
	private int nextUpgradeCost;


	// Use this for initialization
	void Start () {
	
		upgradeIndex = PlayerPrefs.GetInt (upgradeKey,0);

		upgradeLabel.text = (upgradeIndex + 1) + "/" + 10;

		if (upgradeIndex == 9 ) {
			upgradeButton.interactable = false;
			Destroy(costLabel.gameObject);
		} else {
			// upgradeCost needs 10 entries. Index 0 is never charged, because level 0 is owned
			// from the start.
			nextUpgradeCost = upgradeCost[upgradeIndex + 1];
			costLabel.text = nextUpgradeCost.ToString () + "$";
		}

	}

	public void UpgradePressed(){

		int coins = PlayerPrefs.GetInt ("coins");
		// Example: at level 2 with cost upgradeCost[3], enough coins lower the saved total, raise
		// the level to 3 and set the next cost to upgradeCost[4].
		if (coins >= nextUpgradeCost) {
		
			coins -= nextUpgradeCost;
			upgradeIndex++;
			PlayerPrefs.SetInt ("coins", coins);
			PlayerPrefs.SetInt (upgradeKey, upgradeIndex);
			PlayerPrefs.Save ();
		
		} else {
			// The labels below are still refreshed, unchanged, after a failed purchase.
			insufficientCoins.SetActive(true);
		}


		upgradeLabel.text = (upgradeIndex + 1) + "/" + 10;

		if ((upgradeIndex+1) == 10 ) {
			upgradeButton.interactable = false;
			Destroy(costLabel.gameObject);
		} else {
			
			nextUpgradeCost = upgradeCost [upgradeIndex + 1];
			costLabel.text = nextUpgradeCost.ToString () + "$";
		}

	}
}
