// Stand-in for the Unity engine's Application and PlayerPrefs (UnityEngine); the renderer's screenshot
// is a blank PNG of the screen's size times the super-size.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Linq;
using System.Text;

namespace UnityEngine {

	public static class Application {
		public static int loadedLevel;

		// Like the engine, the scene loads at the end of the frame.
		public static void LoadLevel (int index) { Engine.pendingLevel = index; }
		public static void LoadLevel (string name) { LoadLevel (Engine.sceneNames.IndexOf (name)); }

		public static AsyncOperation LoadLevelAsync (string name) {
			var op = new AsyncOperation { level = Engine.sceneNames.IndexOf (name) };
			Engine.loads.Add (op);
			return op;
		}

		/// <summary>
		/// The file is written at once with every pixel black, where Unity saves the rendered
		/// screen.
		/// </summary>
		public static void CaptureScreenshot (string filename, int superSize) {
			int w = Screen.width * superSize, h = Screen.height * superSize;
			var pixels = new MemoryStream ();
			using (var z = new ZLibStream (pixels, CompressionLevel.Fastest, true))
				z.Write (new byte[(w + 1) * h]);
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian (header, w);
			BinaryPrimitives.WriteInt32BigEndian (header.AsSpan (4), h);
			header[8] = 8; // 8-bit grey
			using (FileStream f = File.Create (filename)) {
				f.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				Chunk (f, "IHDR", header);
				Chunk (f, "IDAT", pixels.ToArray ());
				Chunk (f, "IEND", new byte[0]);
			}
		}

		static void Chunk (Stream f, string type, byte[] data) {
			var b = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian (b, data.Length);
			Encoding.ASCII.GetBytes (type, 0, 4, b, 4);
			data.CopyTo (b, 8);
			BinaryPrimitives.WriteUInt32BigEndian (b.AsSpan (data.Length + 8), Crc32.HashToUInt32 (b.AsSpan (4, data.Length + 4)));
			f.Write (b);
		}
	}

	// Keeps its values in a small text file in the working directory.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get {
				return prefs ??= File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1])) : new Dictionary<string, int> ();
			}
		}

		public static int GetInt (string key, int defaultValue = 0) { return Prefs.TryGetValue (key, out int v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { Prefs[key] = value; }
		public static void Save () { File.WriteAllLines (file, Prefs.Select (p => p.Key + "=" + p.Value)); }

		public static void DeleteAll () {
			Prefs.Clear ();
			Save ();
		}
	}
}
