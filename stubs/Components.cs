// Stand-in for the Unity engine's camera, audio, particles and UI (UnityEngine, UnityEngine.UI): they draw and
// play nothing and keep the values the game sets.

namespace UnityEngine {

	// Orthographic, centred on its position.
	public class Camera : Component {
		public float orthographicSize = 5;

		static float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint (Vector3 v) {
			Vector3 p = transform.position;
			return new Vector3 (p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint (Vector3 w) {
			Vector3 p = transform.position;
			return new Vector3 ((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 s) {
			return ViewportToWorldPoint (new Vector3 (s.x / Screen.width, s.y / Screen.height, s.z));
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public float pitch = 1;
		public float volume = 1;

		public void Play () { }
		public void Stop () { }
		public void PlayOneShot (AudioClip clip) { }
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Button : Component {
		public bool interactable = true;
	}

	public class Image : Component {
		public float fillAmount;
	}
}
