/*
 * xUnit tests that play the game through the same text commands the example reads, then check the
 * objects found by Program.Find, the saved prefs and the console log. Menu clears the saved prefs,
 * writes the test's own values, puts the ad settings back to ready and Finished, sends console
 * output to the log and calls Program.Start, which loads MainMenu again. Game does the same and
 * then starts a game. Engine state is static and shared, so the tests must not run in parallel.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test loads the start's scenes and plays them with the start's commands.
public class JobTests {

	readonly StringWriter log = new StringWriter ();

	// Saved prefs in key, value pairs.
	void Menu (params object[] prefs) {
		// The values are set after DeleteAll without Save; they live only in the prefs dictionary,
		// which GetInt reads.
		PlayerPrefs.DeleteAll ();
		for (int i = 0; i < prefs.Length; i += 2)
			PlayerPrefs.SetInt ((string)prefs[i], (int)prefs[i + 1]);
		// The ad settings are static, so each test sets them back.
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		Console.SetOut (log);
		Program.Start ();
	}

	void Game (params object[] prefs) {
		Menu (prefs);
		Run ("call MainMenu StartGame", "wait 1");
	}

	string Logged () {
		string s = log.ToString ();
		log.GetStringBuilder ().Clear ();
		return s;
	}

	static void Run (params string[] lines) {
		foreach (string line in lines)
			Program.Run (line);
	}

	/// <summary>
	/// Gives null when the object has no such component, and throws when no object has that name.
	/// </summary>
	static T Get<T> (string name) { return Program.Find (name).GetComponent<T> (); }
	static bool Active (string name) { return Program.Find (name).activeInHierarchy; }
	static void Gone (string name) { Assert.Throws<ArgumentException> (() => Program.Find (name)); }
	static CarScript Car { get { return Get<CarScript> ("Car"); } }

	[Fact]
	public void MainMenuStopsTimeAsksForAdsAndShowsSavedCoins () {
		Menu ("coins", 42);
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("ShowBanner", log.ToString ());
		Assert.Contains ("ShowAdmobInterstitial", log.ToString ());
		Assert.Equal ("42", Get<Text> ("Coins").text);
	}

	[Fact]
	public void UpgradeWithEnoughCoinsRaisesLevelAndCostAndSpends () {
		Menu ("coins", 250);
		// "Engine" here is the upgrade object built in MainMenuScene, not the engine class. With
		// 250 coins and level 0 saved, cost entry 1 (100) is spent, leaving 150; the shown level
		// is the saved level plus one, "2/10", and the next cost is entry 2.
		Run ("call Engine UpgradePressed");
		Assert.Equal ("2/10", Get<Text> ("EngineLevel").text);
		Assert.Equal ("200$", Get<Text> ("EngineCost").text);
		Assert.Equal (150, PlayerPrefs.GetInt ("coins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("engine"));
	}

	[Fact]
	public void UpgradeWithTooFewCoinsOpensPopupAndSpendsNothing () {
		Menu ("coins", 50);
		Run ("call Turbo UpgradePressed");
		Assert.True (Active ("InsufficientCoins"));
		Assert.Equal (50, PlayerPrefs.GetInt ("coins"));
		Assert.Equal ("1/10", Get<Text> ("TurboLevel").text);
	}

	[Fact]
	public void UpgradeLastLevelTurnsButtonOffAndRemovesCost () {
		// Grip goes from 8 to 9 for cost entry 9 (900), all the coins. Suspension is already at 9,
		// so its button is off and its cost label gone without being pressed.
		Menu ("coins", 900, "grip", 8, "suspension", 9);
		Run ("call Grip UpgradePressed");
		Assert.Equal ("10/10", Get<Text> ("GripLevel").text);
		Assert.False (Get<Button> ("Grip").interactable);
		Gone ("GripCost");
		Assert.False (Get<Button> ("Suspension").interactable);
		Gone ("SuspensionCost");
	}

	[Fact]
	public void StartGameFillsTheLoadingBarWhileGameLoads () {
		Menu ();
		// 0.2 s is 12 frames, enough to be in the Loading scene with the bar partly filled.
		Run ("call MainMenu StartGame", "wait 0.2");
		Assert.Equal (1, Application.loadedLevel);
		Assert.InRange (Get<Image> ("LoadingBar").fillAmount, 0.1f, 0.9f);
		Run ("wait 1");
		Assert.Equal (2, Application.loadedLevel);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void DrivingRunsTheBackWheelMotorOnTheGroundAndTurnsTheBodyInTheAir () {
		Game ();
		// With no ground contact the motor stays off and the body turns in the air.
		Run ("call GameManager AcceleratorPressed", "wait 0.5");
		Assert.False (Car.backWheelJoint.useMotor);
		Assert.NotEqual (0, Program.Find ("Car").transform.localEulerAngles.z);
		Run ("touch BackWheel Ground", "wait 0.5");
		Assert.True (Car.backWheelJoint.useMotor);
		Assert.True (Car.backWheelJoint.motor.motorSpeed < 0);
		Assert.True (Get<ParticleSystem> ("Smoke").isPlaying);
		Run ("set Car Rigidbody2D.velocity 6,0", "wait 0.1");
		// A speed of 6 gives a pitch of 0.6.
		Assert.Equal (0.6f, Get<AudioSource> ("Car").pitch, 3);
		Run ("call GameManager AcceleratorReleased", "wait 0.1");
		Assert.False (Car.backWheelJoint.useMotor);
	}

	[Fact]
	public void SavedUpgradesSetTheCarAndSpeedAboveFiveCutsPower () {
		Game ("engine", 4, "turbo", 5, "grip", 2, "suspension", 3);
		Assert.Equal (1.3f, Car.tyres.friction);
		Assert.Equal (6.5f, Car.backWheelJoint.suspension.frequency);
		Assert.Equal (90, Car.backWheelJoint.suspension.angle);
		Assert.Equal (115, Car.frontWheelJoint.suspension.angle);
		Assert.Equal (12000, Car.maxAcceleration);
		Assert.Equal (12500, Car.acceleration);
		Run ("set Car Rigidbody2D.velocity 6,0", "wait 0.1");
		// Above speed 5, maxAcceleration drops to a fifth (12000 to 2400) and acceleration to a
		// tenth (12500 to 1250).
		Assert.Equal (2400, Car.maxAcceleration);
		Assert.Equal (1250, Car.acceleration);
	}

	[Fact]
	public void ReverseGrowsTwiceAsFastUpToHalfTheLimit () {
		Game ();
		Run ("touch BackWheel Ground", "call GameManager ReversePressed", "wait 0.1");
		// five steps of 2 x 10000 x 0.02
		Assert.Equal (2000, Car.backWheelJoint.motor.motorSpeed, 1);
		Run ("wait 1");
		Assert.Equal (5000, Car.backWheelJoint.motor.motorSpeed, 1);
	}

	[Fact]
	public void LeavingAnyColliderClearsGroundUntilTheGroundTouchesAgain () {
		Game ();
		// Parting from the coin clears the grounded flag even though the ground contact stays in
		// the list. 0.05 s is three frames, enough for at least two fixed steps, each sending
		// OnCollisionStay2D for the ground pair still touching.
		Run ("touch BackWheel Ground", "touch BackWheel Coin1", "part BackWheel Coin1");
		Assert.False (Get<BackWheel> ("BackWheel").isGrounded);
		Run ("wait 0.05");
		Assert.True (Get<BackWheel> ("BackWheel").isGrounded);
	}

	[Fact]
	public void FuelBurnsWhileMovingRefillsAndRunsOut () {
		Game ();
		Run ("wait 1");
		// Standing still burns no fuel; at speed 2 one second burns 4.
		Assert.Equal (100, Car.fuel);
		Run ("set Car Rigidbody2D.velocity 2,0", "wait 1");
		Assert.Equal (96, Car.fuel, 2);
		// Touching the can refills to 100, and the can is destroyed at the end of that command.
		Run ("set Car Rigidbody2D.velocity 0,0", "touch Car FuelCan", "wait 0.1");
		Assert.Equal (100, Car.fuel);
		Gone ("FuelCan");
		Run ("set Car CarScript.fuel 0", "wait 0.1");
		Assert.False (Active ("PlayGUI"));
		// With no fuel the motor is on at speed 0.
		Assert.True (Car.backWheelJoint.useMotor);
		Assert.Equal (0, Car.backWheelJoint.motor.motorSpeed);
		Logged ();
		// Counting the 0.1 s already waited, the panel is not up 3.9 s after the fuel ran out and
		// is up at 4.1 s.
		Run ("wait 3.8");
		Assert.False (Active ("FuelOver"));
		Run ("wait 0.2");
		Assert.True (Active ("FuelOver"));
		Assert.Contains ("ShowAdmobInterstitial", Logged ());
	}

	[Fact]
	public void ACoinCountsOnceIsSavedAndFliesAway () {
		Game ("coins", 5);
		// The second touch of the same coin adds nothing: 5 becomes 6.
		Run ("touch Car Coin1", "touch Car Coin1");
		Assert.Equal ("6", Get<Text> ("CoinsLabel").text);
		Assert.Equal (6, PlayerPrefs.GetInt ("coins"));
		Run ("wait 2");
		Gone ("Coin1");
	}

	[Fact]
	public void TheDriverCrashesOnce () {
		Game ();
		Run ("touch Toto Ground");
		// Destroy with no delay is done by the EndFrame after the command, and GetComponent finds
		// no HingeJoint2D left on the driver, neither the body joint nor the helmet joint.
		Assert.Null (Get<HingeJoint2D> ("Toto"));
		Assert.False (Active ("PlayGUI"));
		Logged ();
		// The crash panel comes up between 2.9 and 3.1 s after the crash.
		Run ("wait 2.9");
		Assert.False (Active ("CrashGUI"));
		Run ("wait 0.2");
		Assert.True (Active ("CrashGUI"));
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("ShowAdmobInterstitial", Logged ());
		// A second crash leaves TotoDown off.
		Run ("touch Toto Ground");
		Assert.False (Active ("TotoDown"));
	}

	[Fact]
	public void VideoAfterCrashPutsANewCarAboveTheWreckThatAllFollow () {
		Game ();
		Run ("touch Toto Ground", "wait 3");
		Vector3 wreck = Program.Find ("Car").transform.position, layer = Program.Find ("Layer2").transform.position;
		Run ("call GameManager WatchVideoCrash", "wait 0.5");
		// the layers skip the jump to the new car
		Assert.Equal (layer, Program.Find ("Layer2").transform.position);
		Transform car = Program.Find ("Car").transform;
		// The new car stands 3 units above the wreck, and the camera, dashboard and parallax all
		// switch to it.
		Assert.Equal (wreck.y + 3, car.position.y, 3);
		Assert.Equal (1, Time.timeScale);
		Assert.False (Active ("CrashGUI"));
		Assert.Same (car, Get<SmoothCamera2D> ("Camera").target);
		Assert.Same (car.GetComponent<CarScript> (), Get<CarDashboard> ("Dashboard").carScript);
		Assert.Same (car, Get<ParallaxManager> ("Parallax").car);
	}

	[Fact]
	public void VideoAfterFuelOverRefuelsOnlyWhenFinishedAndButtonsFollowReadiness () {
		Game ();
		// A skipped video for fuel and a failed one after the crash both leave the fuel panel up
		// and keep the same car.
		Run ("set Car CarScript.fuel 0", "wait 5", "ad Skipped", "call GameManager WatchVideo", "ad Failed", "call GameManager WatchVideoCrash");
		CarScript car = Car;
		Assert.True (Active ("FuelOver"));
		Run ("ad notready", "wait 1.1");
		Assert.Same (car, Car);
		Assert.False (Get<Button> ("VideoButton").interactable);
		Assert.False (Get<Button> ("VideoButton2").interactable);
		// Only a finished video refuels, hides the panel and brings back the play UI.
		Run ("ad ready", "ad Finished", "call GameManager WatchVideo");
		Assert.Equal (100, Car.fuel);
		Assert.False (Active ("FuelOver"));
		Assert.True (Active ("PlayGUI"));
	}

	[Fact]
	public void PauseResumeRestartAndBackToTheMenu () {
		Game ();
		Run ("call GameManager PauseGame");
		Assert.Equal (0, Time.timeScale);
		Assert.True (Active ("PauseGUI"));
		Assert.False (Active ("PlayGUI"));
		Run ("call GameManager ResumeGame");
		Assert.Equal (1, Time.timeScale);
		Assert.True (Active ("PlayGUI"));
		GameManager old = GameManager.Instance;
		Run ("call GameManager Restart");
		Assert.Equal (2, Application.loadedLevel);
		// Restart loads scene 2 again, which builds a new GameManager that becomes the Instance.
		Assert.NotSame (old, GameManager.Instance);
		Assert.Same (Get<GameManager> ("GameManager"), GameManager.Instance);
		Run ("call GameManager MainMenu");
		Assert.Equal (0, Application.loadedLevel);
	}

	[Fact]
	public void DashboardNeedlesEaseFromRestTowardReadings () {
		Game ();
		Run ("set Car Rigidbody2D.velocity 9,0", "wait 1");
		// from rest angles 135 and 85 a part of the way to the readings 0 (speed 9) and 91.8 (fuel 96)
		Assert.InRange (Program.Find ("SpeedNeedle").transform.localEulerAngles.z, 70, 100);
		Assert.InRange (Program.Find ("FuelNeedle").transform.localEulerAngles.z, 85.5f, 88);
	}

	[Fact]
	public void CameraFollowsAndZoomsParallaxMovesAndTheRodTrails () {
		Game ();
		// Over one second the car moves 4 across and 2 up, then stands for 3 seconds while the
		// camera settles.
		Run ("set Car Rigidbody2D.velocity 4,2", "wait 1", "set Car Rigidbody2D.velocity 0,0", "wait 3");
		Vector3 car = Program.Find ("Car").transform.position, cam = Program.Find ("Camera").transform.position;
		Assert.Equal (6.75f, Get<Camera> ("Camera").orthographicSize, 3);
		// the car sits 30% across and 40% up the screen
		Assert.Equal (car.x + 0.4f * 6.75f * 1280 / 720, cam.x, 1);
		Assert.Equal (car.y + 0.2f * 6.75f, cam.y, 1);
		Assert.Equal (2.5f, Program.Find ("Layer2").transform.position.x, 3);
		Assert.Equal (0.25f, Program.Find ("Layer2").transform.position.y, 3);
		// Wherever the rod is placed, it trails the back wheel at a distance of 2.5.
		Run ("set BackRod Transform.localPosition 2.5,-0.5,0", "wait 0.2");
		Assert.Equal (2.5f, Vector3.Distance (Program.Find ("BackRod").transform.position, Program.Find ("BackWheel").transform.position), 2);
	}

	[Fact]
	public void TakeScreenshotSavesNumberedFilesAtSuperSize () {
		Game ();
		File.Delete ("Screenshot0.png");
		File.Delete ("Screenshot1.png");
		// Quality 2 doubles the 1280 by 720 screen to 2560 by 1440. Two calls make Screenshot0.png
		// and Screenshot1.png. Width and height sit at bytes 16 and 20, after the 8-byte signature
		// and the IHDR chunk's length and type.
		Run ("set Camera CaptureScreenshot.quality 2", "call Camera TakeScreenshot", "call Camera TakeScreenshot");
		foreach (string file in new[] { "Screenshot0.png", "Screenshot1.png" }) {
			byte[] png = File.ReadAllBytes (file);
			Assert.Equal (2560, BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (16)));
			Assert.Equal (1440, BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (20)));
		}
	}
}
