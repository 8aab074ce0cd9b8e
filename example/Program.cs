// The start: plays the engine's part. It builds the scenes MainMenu, Loading and Game as the editor's inspector
// set them, loads MainMenu and runs frames on commands read one a line (README).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// The car prefab, built once and kept across Start calls; while it is null the scenes are not
	/// yet registered, so a second Start neither adds the scene names again nor builds a second
	/// prefab.
	/// </summary>
	static GameObject carPrefab;

	/// <summary>
	/// Runs one command per input line until end of input; with redirected input each line is
	/// echoed first, so the output reads as a transcript of commands and replies.
	/// </summary>
	static void Main () {
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			if (Console.IsInputRedirected)
				Console.WriteLine ("> " + line);
			Run (line);
		}
	}

	/// <summary>
	/// Engine.assets is true while the car is built, so the GameObject constructor keeps its
	/// objects out of Engine.objects. LoadLevel only marks scene 0 as pending: EndFrame then kills
	/// every object, builds MainMenu and wakes it, and the Frame after that sends Start to its
	/// scripts.
	/// </summary>
	public static void Start () {
		if (carPrefab == null) {
			Engine.sceneNames.AddRange (new[] { "MainMenu", "Loading", "Game" });
			Engine.scenes.AddRange (new Action[] { MainMenuScene, LoadingScene, GameScene });
			Engine.assets = true;
			carPrefab = Car ();
			Engine.assets = false;
		}
		Application.LoadLevel (0);
		Engine.EndFrame ();
		Engine.Frame ();
	}

	/// <summary>
	/// Each command that gets through the switch ends with EndFrame, so destroys that are due and
	/// any scene asked for are done before the next line; an empty line returns before that. A
	/// missing argument throws IndexOutOfRangeException, and every error is printed as "can't: "
	/// plus its message, using the inner exception so that a failure inside an invoked method shows
	/// its own message.
	/// </summary>
	public static void Run (string line) {
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.FirstOrDefault ()) {
			case null:
				return;
			case "call":
				// A Button blocks the call only when it is present and not interactable. The first
				// component with a public method of that name is used, and it is invoked with no
				// arguments, so a method that takes parameters fails and is reported.
				GameObject o = Find (w[1]);
				Button button = o.GetComponent<Button> ();
				if (button && !button.interactable)
					throw new InvalidOperationException (w[1] + " is not interactable");
				Component target = o.GetComponents<Component> ().FirstOrDefault (c => c.GetType ().GetMethod (w[2]) != null)
					?? throw new MissingMethodException (w[1] + " has no method " + w[2]);
				target.GetType ().GetMethod (w[2]).Invoke (target, null);
				break;
			case "wait":
				// Seconds become frames of one sixtieth each, rounded: "wait 0.5" runs 30 frames.
				// Each frame's game time is scaled by Time.timeScale, so at timeScale 0 frames
				// pass but no game time does.
				for (int i = 0; i < Math.Round (float.Parse (w[1], CultureInfo.InvariantCulture) * 60); i++)
					Engine.Frame ();
				break;
			case "touch":
				Engine.Touch (Find (w[1]), Find (w[2]));
				break;
			case "part":
				Engine.Part (Find (w[1]), Find (w[2]));
				break;
			case "set":
				// The member is given as type name and field, as in "Rigidbody2D.velocity": the
				// component must match the type name exactly and the field must be public, since
				// GetField without flags finds only public fields.
				string[] member = w[2].Split ('.');
				Component component = Find (w[1]).GetComponents<Component> ().FirstOrDefault (c => c.GetType ().Name == member[0])
					?? throw new ArgumentException (w[1] + " has no " + member[0]);
				FieldInfo field = component.GetType ().GetField (member[1]) ?? throw new ArgumentException (member[0] + " has no " + member[1]);
				field.SetValue (component, Parse (field.FieldType, w[3]));
				break;
			case "ad":
				// A ShowResult name sets how the next video ends; any other word sets readiness,
				// true only for "ready", so "notready" turns it off.
				if (Enum.TryParse (w[1], out ShowResult result))
					Advertisement.result = result;
				else
					Advertisement.ready = w[1] == "ready";
				break;
			case "show":
				Show (Find (w[1]));
				break;
			default:
				throw new ArgumentException ("unknown command " + w[0]);
			}
			Engine.EndFrame ();
		} catch (Exception e) {
			Console.WriteLine ("can't: " + (e.InnerException ?? e).Message);
		}
	}

	public static GameObject Find (string name) {
		// OrderBy is stable and puts false before true, so an active object wins over an inactive
		// one of the same name. No match throws ArgumentException, which the tests use to check
		// that an object was destroyed.
		return Engine.objects.OrderBy (o => !o.activeInHierarchy).FirstOrDefault (o => o.name == name) ?? throw new ArgumentException ("no object " + name);
	}

	static object Parse (Type type, string s) {
		// The text is split on commas and a piece that does not parse becomes 0: "6,0" gives
		// Vector2 (6, 0). Too few pieces for a vector throws. Other types go through Enum.Parse or
		// Convert.ChangeType with the invariant culture.
		float[] n = s.Split (',').Select (x => float.TryParse (x, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray ();
		if (type == typeof (Vector2))
			return new Vector2 (n[0], n[1]);
		if (type == typeof (Vector3))
			return new Vector3 (n[0], n[1], n[2]);
		return type.IsEnum ? Enum.Parse (type, s) : Convert.ChangeType (s, type, CultureInfo.InvariantCulture);
	}

	static void Show (GameObject o) {
		// Prints the object's state and then each component other than Transform, with only the
		// public fields declared on its own type, so inherited fields such as gameObject are left
		// out.
		Console.WriteLine (o.name + " active=" + o.activeInHierarchy + " position=" + Format (o.transform.position) + " angle=" + Format (o.transform.localEulerAngles.z));
		foreach (Component c in o.GetComponents<Component> ().Where (c => !(c is Transform)))
			Console.WriteLine ("  " + c.GetType ().Name + ":" + string.Concat (c.GetType ().GetFields ().Where (f => f.DeclaringType == c.GetType ()).Select (f => " " + f.Name + "=" + Format (f.GetValue (c)))));
	}

	static string Format (object v) {
		// A destroyed object is false through the implicit bool and prints "null", and a component
		// prints the name of its object. Floats keep at most three decimals. Collections print in
		// brackets. Structs such as Vector3 print field by field, for example "(x=1, y=2, z=0)". A
		// null value falls through to "" + null, an empty string.
		if (v is UnityEngine.Object u)
			return !u ? "null" : u is Component c ? c.gameObject.name : u.name;
		if (v is float f)
			return f.ToString ("0.###", CultureInfo.InvariantCulture);
		if (v is IEnumerable e && !(v is string))
			return "[" + string.Join (",", e.Cast<object> ().Select (Format)) + "]";
		Type t = v?.GetType ();
		if (t != null && t.IsValueType && !t.IsPrimitive && !t.IsEnum)
			return "(" + string.Join (", ", t.GetFields ().Select (x => x.Name + "=" + Format (x.GetValue (v)))) + ")";
		return "" + v;
	}

	static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0) {
		var o = new GameObject (name);
		if (parent != null)
			o.transform.parent = parent.transform;
		// The position is set after parenting, so x and y are relative to the parent.
		o.transform.localPosition = new Vector3 (x, y, 0);
		return o;
	}

	static GameObject Hidden (string name) {
		GameObject o = Make (name);
		// Objects built during a scene load are woken only if active, so this object's scripts get
		// Awake and OnEnable only once SetActive (true) is called on it.
		o.SetActive (false);
		return o;
	}

	static Text Label (string name, GameObject parent) { return Make (name, parent).AddComponent<Text> (); }

	static Transform Needle (string name, GameObject dashboard, float restAngle) {
		Transform t = Make (name, dashboard).transform;
		t.localEulerAngles = new Vector3 (0, 0, restAngle);
		return t;
	}

	static void MainMenuScene () {
		Make ("MainMenu").AddComponent<MainMenu> ();
		GameObject coins = Make ("Coins");
		coins.AddComponent<CoinsDisplay> ().coinsLabel = coins.AddComponent<Text> ();
		GameObject popup = Hidden ("InsufficientCoins");
		foreach (string key in new[] { "engine", "turbo", "grip", "suspension" }) {
			// The key with its first letter upper-cased is the name that commands use: "engine"
			// becomes "Engine".
			string name = char.ToUpper (key[0]) + key.Substring (1);
			GameObject item = Make (name);
			Upgrade u = item.AddComponent<Upgrade> ();
			u.upgradeKey = key;
			// Ten costs, 0, 100, 200 and so on up to 900.
			u.upgradeCost = Enumerable.Range (0, 10).Select (i => i * 100).ToArray ();
			// All four upgrades share one popup.
			u.insufficientCoins = popup;
			u.upgradeButton = item.AddComponent<Button> ();
			u.upgradeLabel = Label (name + "Level", item);
			u.costLabel = Label (name + "Cost", item);
		}
	}

	static void LoadingScene () {
		Make ("Loading").AddComponent<Loading> ().loadingBar = Make ("LoadingBar").AddComponent<Image> ();
	}

	static void GameScene () {
		GameObject managerObject = Make ("GameManager");
		managerObject.AddComponent<AudioSource> ();
		GameManager m = managerObject.AddComponent<GameManager> ();
		m.coinAudio = new AudioClip ();
		// The GameManager's carPrefab field points at the prefab, not at the car placed in the
		// scene below.
		m.carPrefab = carPrefab;
		m.playGUI = Make ("PlayGUI");
		Label ("CoinsLabel", m.playGUI).gameObject.tag = "label_coins";
		GameObject dashboard = Make ("Dashboard", m.playGUI);
		CarDashboard d = dashboard.AddComponent<CarDashboard> ();
		d.speedNeedle = Needle ("SpeedNeedle", dashboard, 135);
		d.rpmNeedle = Needle ("RpmNeedle", dashboard, 135);
		d.fuelNeedle = Needle ("FuelNeedle", dashboard, 85);
		m.pauseGUI = Hidden ("PauseGUI");
		m.fuelOver = Hidden ("FuelOver");
		m.playVideoButton = Make ("VideoButton", m.fuelOver);
		m.playVideoButton.AddComponent<Button> ();
		m.crashGUI = Hidden ("CrashGUI");
		m.playVideoButton2 = Make ("VideoButton2", m.crashGUI);
		m.playVideoButton2.AddComponent<Button> ();
		m.totoDown = Hidden ("TotoDown");
		TotoDown totoDown = m.totoDown.AddComponent<TotoDown> ();
		totoDown.gamePlayUI = m.playGUI;
		totoDown.crashUI = m.crashGUI;

		// Engine.Wake returns early during a scene load, so this copy is woken with the rest of
		// the scene when EndFrame finishes. The prefab itself is not in Engine.objects, so Find
		// ("Car") gives this copy.
		GameObject.Instantiate (carPrefab, new Vector3 (0, 1, 0), Quaternion.identity);
		GameObject cam = Make ("Camera");
		cam.transform.position = new Vector3 (0, 0, -10);
		cam.AddComponent<Camera> ();
		cam.AddComponent<SmoothCamera2D> ();
		cam.AddComponent<CaptureScreenshot> ().path = ".";
		ParallaxManager p = Make ("Parallax").AddComponent<ParallaxManager> ();
		p.layer2 = Make ("Layer2").transform;
		p.layer3 = Make ("Layer3").transform;
		p.layer4 = Make ("Layer4").transform;
		p.layer5 = Make ("Layer5").transform;
		p.layer6 = Make ("Layer6").transform;
		GameObject ground = Make ("Ground");
		ground.tag = "ground";
		ground.AddComponent<BoxCollider2D> ();
		for (int i = 1; i <= 3; i++) {
			// The coins sit at x 5, 10 and 15, with y 1.
			GameObject coin = Make ("Coin" + i, null, 5 * i, 1);
			coin.AddComponent<BoxCollider2D> ();
			coin.AddComponent<Coin> ();
		}
		GameObject fuelCan = Make ("FuelCan", null, 20, 1);
		fuelCan.AddComponent<BoxCollider2D> ();
		fuelCan.AddComponent<FuelScript> ();
	}

	// The car prefab, an asset outside the scenes.
	static GameObject Car () {
		// Instantiate copies this whole tree and points references inside it, such as
		// backWheelJoint or BackRod's backWheel, at the copy's own objects.
		GameObject body = Make ("Car");
		body.tag = "Player";
		body.AddComponent<Rigidbody2D> ();
		body.AddComponent<AudioSource> ();
		body.AddComponent<BoxCollider2D> ();
		CarScript car = body.AddComponent<CarScript> ();
		car.tyres = new PhysicsMaterial2D { name = "Tyres" };
		// The back joint is added first, so GetComponent<WheelJoint2D> on the car finds it.
		car.backWheelJoint = body.AddComponent<WheelJoint2D> ();
		car.frontWheelJoint = body.AddComponent<WheelJoint2D> ();
		car.centerOfMass = Make ("CenterOfMass", body, 0, -0.3f).transform;
		GameObject backWheel = Make ("BackWheel", body, -1, -0.5f);
		car.backWheelCollider = backWheel.AddComponent<CircleCollider2D> ();
		backWheel.AddComponent<BackWheel> ();
		Make ("FrontWheel", body, 1, -0.5f).AddComponent<CircleCollider2D> ();
		GameObject smoke = Make ("Smoke", backWheel);
		car.particles = smoke.AddComponent<ParticleSystem> ();
		smoke.AddComponent<AudioSource> ();
		GameObject driver = Make ("Toto", body, 0, 0.8f);
		driver.AddComponent<BoxCollider2D> ();
		TotoCollision toto = driver.AddComponent<TotoCollision> ();
		toto.totoBodyJoint = driver.AddComponent<HingeJoint2D> ();
		toto.totoHandJoint = driver.AddComponent<SliderJoint2D> ();
		toto.helmetJoint = driver.AddComponent<HingeJoint2D> ();
		Make ("BackRod", body, -0.5f, -0.2f).AddComponent<BackRodPosition> ().backWheel = backWheel.transform;
		return body;
	}
}
