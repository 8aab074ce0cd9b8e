/*
 * Saves numbered PNG screenshots, passing quality's integer value to Unity as the supersize
 * factor.
 */
using UnityEngine;

public class CaptureScreenshot : MonoBehaviour {

	public enum SCQuality
	{
		LOW = 1,
		MEDIUM = 2,
		GOOD = 3,
		HIGH = 4,
		FANTASTIC = 5
	}

	public SCQuality quality = SCQuality.LOW;
	public string path = "/users/player/desktop/4";//where to save pictures
	public string fileName = "Screenshot"; // name of the screenshot

	private int fileNo = 0;

	public void TakeScreenshot(){
		// With the defaults, the first call writes Screenshot0.png under path and the next writes
		// Screenshot1.png, because the counter restarts at zero each session.
		Application.CaptureScreenshot (path + "/" + fileName + fileNo + ".png", (int)quality);
		fileNo++;
	}

}
