// The host's part, as Unity would play it: builds Home and Level in code, loads Home, then plays
// typed commands at 50 frames a second of game time and prints what a player sees and hears.
using System;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Example {
	/// <summary>
	/// One frame of game time; wait turns seconds into a count of these, so wait 0.48 runs 0.48 /
	/// 0.02 = 24 frames.
	/// </summary>
	const float _frameTime = 0.02f;
	/// <summary>
	/// How far the camera sits above the player's feet after goto; the wheel is built at this same
	/// height.
	/// </summary>
	const float _eyeHeight = 0.5f;

	public static void Main() {
		// Makes the two-decimal vectors and intensities print with a point whatever the machine's
		// locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		Print();
		// Reads until the end of input, where ReadLine gives null.
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) {
			if (Run(line)) {
				Print();
			} else {
				Console.WriteLine("can't play: " + line);
			}
		}
	}

	// Names the levels' builders and loads Home. The ghost prefab is made outside any level, so it
	// stays out of the scene.
	public static void Start() {
		GameObject ghost = new GameObject("Ghost");
		ghost.AddComponent<Ghost>();
		ghost.AddComponent<MeshRenderer>();
		ghost.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		Application.levels["Home"] = () => new GameObject("Home").AddComponent<Home>();
		Application.levels["Level"] = () => BuildLevel(ghost);
		// LoadLevel only marks Home as pending; the zero-length frame builds it at that frame's
		// end, so Home's scripts first start in the frame that the first command runs.
		Application.LoadLevel("Home");
		Application.RunFrame(0f);
	}

	// Plays one command; false when the line can't be read or has no player to move.
	public static bool Run(string argLine) {
		// RemoveEmptyEntries stops runs of spaces from making empty words, so "wait  1" still
		// reads as two words.
		string[] words = argLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return false;
		}
		float[] numbers = new float[words.Length - 1];
		for (int i = 0; i < numbers.Length; i++) {
			if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) {
				return false;
			}
		}
		// Only goto and look use the point, and both match only with exactly three numbers.
		Vector3 point = numbers.Length == 3 ? new Vector3(numbers[0], numbers[1], numbers[2]) : new Vector3();
		// Null on Home, which has no object tagged MainCamera, so goto and look there fall to
		// default and return false.
		Transform camera = GameObject.FindGameObjectWithTag("MainCamera")?.transform;
		// Keys on the command word and its count of numbers: "wait 0.48" becomes "wait 1", while
		// "click 2" matches no case and returns false.
		switch (words[0] + " " + numbers.Length) {
		case "click 0":
			// GetMouseButtonDown sees the press only in the frame run after it, so click runs that
			// frame itself.
			Input.PressMouseButton(0);
			Application.RunFrame(_frameTime);
			break;
		case "wait 1":
			// The bound rounds to the nearest whole frame; a zero or negative time runs none.
			for (int frame = 0; frame < Math.Round(numbers[0] / _frameTime); frame++) {
				Application.RunFrame(_frameTime);
			}
			break;
		case "goto 3" when camera != null:
			// Moves the player and the camera without running a frame, so scripts see the new
			// place only on the next wait or click.
			GameObject.FindGameObjectWithTag("Player").transform.position = point;
			camera.position = point + new Vector3(0f, _eyeHeight, 0f);
			break;
		case "look 3" when camera != null:
			// Turns the camera where it stands to face the point.
			camera.rotation = Quaternion.LookRotation(point - camera.position, Vector3.up);
			break;
		default:
			return false;
		}
		return true;
	}

	static void BuildLevel(GameObject argGhostPrefab) {
		// Player and camera start together at z -6, the camera raised by the eye height.
		GameObject player = Place("Player", new Vector3(0f, 0f, -6f), "Player");
		player.AddComponent<LightDetector>().fadeTime = 2f;
		Music music = player.AddComponent<Music>();
		music.light = new AudioClip();
		music.dark = new AudioClip();
		music.minWaitTime = 1f;
		music.maxWaitTime = 3f;
		music.minPlayTime = 5f;
		music.maxPlayTime = 10f;
		music.fadeTime = 2f;
		player.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		Place("Camera", new Vector3(0f, _eyeHeight, -6f), "MainCamera").AddComponent<Camera>();
		Place("Lose", new Vector3(0f, 0f, -6f), "Lose").AddComponent<MeshRenderer>().enabled = false;
		// Three pipes in a row, each with connectors one unit either side that meet its neighbours'.
		Pipe[] pipes = new Pipe[3];
		for (int i = 0; i < pipes.Length; i++) {
			GameObject pipe = Place("Pipe " + (i + 1), new Vector3(2f * i, 0f, 0f), "Pipe");
			pipes[i] = pipe.AddComponent<Pipe>();
			pipes[i].root = i == 0;
			pipes[i].connectors = new PipeConnector[2];
			for (int end = 0; end < 2; end++) {
				// x = 2i + 2*end - 1 gives -1 and 1 for the first pipe, 1 and 3 for the second, 3
				// and 5 for the third.
				GameObject connector = Place("Connector", new Vector3(2f * i + 2f * end - 1f, 0f, 0f), null);
				// The parent setter keeps the world place, so each connector stays where it was
				// put and from then on moves with its pipe.
				connector.transform.parent = pipe.transform;
				pipes[i].connectors[end] = connector.AddComponent<PipeConnector>();
			}
			GameObject tileLight = Place("Tile Light " + (i + 1), new Vector3(2f * i, 2f, 0f), "Tile Light");
			tileLight.AddComponent<Light>();
			tileLight.AddComponent<TileLight>();
		}
		// The wheel stands in front of the middle pipe, at x 2 and eye height, 2 units toward the
		// player's side.
		GameObject wheel = Place("Wheel", new Vector3(2f, _eyeHeight, -2f), null);
		// Made at the wheel's place; as its child it follows the wheel's position and rotation.
		GameObject pivot = Place("Pivot", wheel.transform.position, null);
		pivot.transform.parent = wheel.transform;
		// The highlight is worked out before the wheel reads it in the same frame.
		wheel.AddComponent<Highlight>();
		Wheel wheelScript = wheel.AddComponent<Wheel>();
		wheelScript.pipe = pipes[1];
		wheelScript.pivot = pivot;
		wheel.AddComponent<MeshRenderer>();
		wheel.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		wheel.AddComponent<AudioSource>().clip = new AudioClip();
		GameObject field = Place("Force Field", new Vector3(6f, 0f, 0f), null);
		field.AddComponent<ForceField>();
		field.AddComponent<MeshRenderer>();
		field.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
		Place("Spin", new Vector3(0f, 3f, 2f), null).AddComponent<Spin>();
		GhostSpawner spawner = Place("Ghost Spawner", new Vector3(0f, 0f, 20f), null).AddComponent<GhostSpawner>();
		spawner.ghostPrefab = argGhostPrefab;
		spawner.minWaitTime = 1f;
		spawner.maxWaitTime = 3f;
		spawner.minActiveTime = 3f;
		spawner.maxActiveTime = 5f;
		spawner.height = 1f;
	}

	static GameObject Place(string argName, Vector3 argPosition, string argTag) {
		// A null tag leaves the object untagged, so no tag search finds it.
		GameObject placed = new GameObject(argName) { tag = argTag };
		placed.transform.position = argPosition;
		return placed;
	}

	static void Print() {
		Console.WriteLine(Application.loadedLevelName);
		// Lists scene objects in build order; the ghost prefab is not in the scene, so it is left
		// out.
		foreach (GameObject sceneObject in Object.FindObjectsOfType<GameObject>()) {
			string line = sceneObject.name + " " + sceneObject.transform.position + " " + sceneObject.transform.rotation;
			Renderer renderer = sceneObject.GetComponent<Renderer>();
			if (renderer != null) {
				// The material's text is a run of " name value" pairs, each with its own leading
				// space, so it is appended with no separator.
				line += " renderer " + OnOff(renderer.enabled) + renderer.material;
			}
			Light light = sceneObject.GetComponent<Light>();
			if (light != null) {
				line += " light " + OnOff(light.enabled) + " " + light.intensity.ToString("0.00");
			}
			BoxCollider collider = sceneObject.GetComponent<BoxCollider>();
			if (collider != null) {
				line += " collider " + OnOff(collider.enabled) + " " + collider.size;
			}
			// Only sources that are playing are shown, each by its volume.
			foreach (AudioSource source in sceneObject.GetComponents<AudioSource>()) {
				if (source.isPlaying) {
					line += " audio " + source.volume.ToString("0.00");
				}
			}
			Console.WriteLine(line);
		}
	}

	static string OnOff(bool argOn) {
		return argOn ? "on" : "off";
	}
}
