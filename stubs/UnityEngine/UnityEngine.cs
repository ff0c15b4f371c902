// A plain stand-in for the Unity engine (its 4.x API): only the members that the game's scripts and
// the example call, and the host's hooks to name a level's builder, run a frame and press a mouse
// button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float argX, float argY, float argZ) { x = argX; y = argY; z = argZ; }

		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float this[int argAxis] { get { return argAxis == 0 ? x : argAxis == 1 ? y : z; } }

		public static Vector3 operator +(Vector3 argLeft, Vector3 argRight) { return new Vector3(argLeft.x + argRight.x, argLeft.y + argRight.y, argLeft.z + argRight.z); }
		public static Vector3 operator -(Vector3 argLeft, Vector3 argRight) { return argLeft + argRight * -1f; }
		public static Vector3 operator *(Vector3 argVector, float argScale) { return new Vector3(argVector.x * argScale, argVector.y * argScale, argVector.z * argScale); }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float argX, float argY, float argZ, float argW) { x = argX; y = argY; z = argZ; w = argW; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion argRotation, Vector3 argPoint) {
			Quaternion turned = argRotation * new Quaternion(argPoint.x, argPoint.y, argPoint.z, 0f) * Inverse(argRotation);
			return new Vector3(turned.x, turned.y, turned.z);
		}

		// Rotations are kept unit length, so the conjugate is the inverse.
		internal static Quaternion Inverse(Quaternion argRotation) { return new Quaternion(-argRotation.x, -argRotation.y, -argRotation.z, argRotation.w); }

		public static Quaternion AngleAxis(float argDegrees, Vector3 argAxis) {
			float half = argDegrees * MathF.PI / 360f;
			Vector3 axis = argAxis * (MathF.Sin(half) / MathF.Sqrt(argAxis.sqrMagnitude));
			return new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(half));
		}

		// Turns about world up to the heading, then tilts; every caller passes Vector3.up as upwards.
		public static Quaternion LookRotation(Vector3 argForward, Vector3 argUpwards) {
			float heading = MathF.Atan2(argForward.x, argForward.z) * 180f / MathF.PI;
			float tilt = -MathF.Atan2(argForward.y, MathF.Sqrt(argForward.x * argForward.x + argForward.z * argForward.z)) * 180f / MathF.PI;
			return AngleAxis(heading, Vector3.up) * AngleAxis(tilt, new Vector3(1f, 0f, 0f));
		}

		public static Quaternion Lerp(Quaternion argFrom, Quaternion argTo, float argT) {
			float t = Mathf.Max(0f, Mathf.Min(1f, argT));
			Quaternion mixed = new Quaternion(argFrom.x + (argTo.x - argFrom.x) * t, argFrom.y + (argTo.y - argFrom.y) * t,
				argFrom.z + (argTo.z - argFrom.z) * t, argFrom.w + (argTo.w - argFrom.w) * t);
			float length = MathF.Sqrt(mixed.x * mixed.x + mixed.y * mixed.y + mixed.z * mixed.z + mixed.w * mixed.w);
			return new Quaternion(mixed.x / length, mixed.y / length, mixed.z / length, mixed.w / length);
		}

		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", x, y, z, w); }
	}

	public static class Mathf {
		public static float Min(float argA, float argB) { return Math.Min(argA, argB); }
		public static float Max(float argA, float argB) { return Math.Max(argA, argB); }
	}

	public static class Random {
		static readonly System.Random _random = new System.Random();

		/// <summary>
		/// NextDouble stays below 1, so the maximum is never returned here; Unity's float Range can
		/// return it.
		/// </summary>
		public static float Range(float argMin, float argMax) { return argMin + (float)_random.NextDouble() * (argMax - argMin); }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		public static bool showCursor = true;
		public static bool lockCursor;
	}

	public static class Input {
		static int _pressed = -1;
		static int _down = -1;

		// The host presses a mouse button; GetMouseButtonDown reports it through the next frame.
		public static void PressMouseButton(int argButton) { _pressed = argButton; }
		public static bool GetMouseButtonDown(int argButton) { return _down == argButton; }
		internal static void NextFrame() { _down = _pressed; _pressed = -1; }
	}

	public class Object {
		// Copies a game object and its components with their field values into the scene.
		public static Object Instantiate(Object argOriginal, Vector3 argPosition, Quaternion argRotation) {
			GameObject original = (GameObject)argOriginal;
			// Copies only the object's own components, not its children, and keeps the name; Unity
			// copies the whole hierarchy and adds (Clone) to the name.
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			foreach (Component component in original.components) {
				copy.components.Add(component.CopyTo(copy));
			}
			copy.transform.position = argPosition;
			copy.transform.rotation = argRotation;
			Application.scene.Add(copy);
			return copy;
		}

		/// <summary>
		/// Removes at once and accepts only a game object; Unity's Destroy also takes a component
		/// and puts the removal off until the frame's update loop ends.
		/// </summary>
		public static void Destroy(Object argObject) { Application.scene.Remove((GameObject)argObject); }

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Application.scene.SelectMany(sceneObject => sceneObject.components.Prepend<Object>(sceneObject)).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object {
		public string name;
		public string tag;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		// An object made while a level is built belongs to its scene; one made outside is a prefab.
		public GameObject(string argName) {
			name = argName;
			transform = new Transform { gameObject = this };
			Application.building?.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>() {
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>
		/// Any string works as a tag here, and one that no object carries gives null; Unity throws
		/// for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string argTag) { return FindGameObjectsWithTag(argTag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string argTag) { return Application.scene.Where(sceneObject => sceneObject.tag == argTag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		internal Component CopyTo(GameObject argOwner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = argOwner;
			return copy;
		}
	}

	public class Transform : Component {
		public Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Transform _parent;

		public Transform parent {
			get { return _parent; }
			set {
				// Keeps the world position and rotation, as Unity does.
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition; }
			set { _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Camera : Behaviour {
	}

	public class Light : Behaviour {
		public float intensity = 1f;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal static BoxCollider[] InScene() { return Object.FindObjectsOfType<BoxCollider>().Where(collider => collider.enabled).ToArray(); }

		internal bool Overlaps(BoxCollider argOther) {
			// Compares axis-aligned boxes from position and size alone; Unity's box colliders also
			// follow rotation and scale.
			Vector3 apart = transform.position - argOther.transform.position;
			for (int axis = 0; axis < 3; axis++) {
				if (Math.Abs(apart[axis]) >= (size[axis] + argOther.size[axis]) / 2f) {
					return false;
				}
			}
			return true;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer {
	}

	public class Material : Object {
		readonly SortedDictionary<string, float> _floats = new SortedDictionary<string, float>();

		public void SetFloat(string argName, float argValue) { _floats[argName] = argValue; }
		public override string ToString() { return string.Concat(_floats.Select(pair => string.Format(" {0} {1:0.00}", pair.Key, pair.Value))); }
	}

	// A blank placeholder: the game has no sound files.
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		/// <summary>
		/// Never read here, so no source starts on its own; in Unity it defaults to true and starts
		/// a source that has a clip when it wakes.
		/// </summary>
		public bool playOnAwake;
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public struct RaycastHit {
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		// Finds the nearest enabled box collider that the ray enters; one around the origin is skipped,
		// as in Unity.
		public static bool Raycast(Vector3 argOrigin, Vector3 argDirection, out RaycastHit argHit) {
			argHit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (BoxCollider box in BoxCollider.InScene()) {
				float enter = float.NegativeInfinity;
				float exit = float.PositiveInfinity;
				for (int axis = 0; axis < 3; axis++) {
					// The box is treated as axis-aligned at its position and size; Unity's raycast
					// turns and scales the box with its transform.
					float low = (box.transform.position[axis] - box.size[axis] / 2f - argOrigin[axis]) / argDirection[axis];
					float high = (box.transform.position[axis] + box.size[axis] / 2f - argOrigin[axis]) / argDirection[axis];
					enter = Mathf.Max(enter, Mathf.Min(low, high));
					exit = Mathf.Min(exit, Mathf.Max(low, high));
				}
				if (enter >= 0f && enter <= exit && enter < argHit.distance) {
					argHit = new RaycastHit { distance = enter, collider = box };
				}
			}
			return argHit.collider != null;
		}
	}

	public static class Application {
		// The host names each level's builder here.
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<GameObject> building;
		static string _pendingLevel;
		static HashSet<(BoxCollider, BoxCollider)> _touching = new HashSet<(BoxCollider, BoxCollider)>();

		public static string loadedLevelName { get; private set; }

		public static void LoadLevel(string argName) { _pendingLevel = argName; }

		// Runs one frame as Unity does: every new behaviour's Start before any Update, then
		// OnTriggerEnter for colliders that began to overlap, then a pending level load.
		public static void RunFrame(float argSeconds) {
			Time.deltaTime = argSeconds;
			Input.NextFrame();
			// Start and Update are the only messages sent apart from the trigger one; Unity also
			// sends Awake, OnEnable and LateUpdate.
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.enabled).ToArray();
			foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.started)) {
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				Send(behaviour, "Update");
			}
			BoxCollider[] colliders = BoxCollider.InScene();
			HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (BoxCollider collider in colliders) {
				// Any two overlapping enabled boxes trigger, each told of the other; Unity sends
				// OnTriggerEnter only when one is a trigger and one has a rigidbody.
				foreach (BoxCollider other in colliders.Where(other => other != collider && other.Overlaps(collider))) {
					touching.Add((collider, other));
					if (!_touching.Contains((collider, other))) {
						foreach (MonoBehaviour behaviour in collider.gameObject.GetComponents<MonoBehaviour>()) {
							Send(behaviour, "OnTriggerEnter", other);
						}
					}
				}
			}
			_touching = touching;
			if (_pendingLevel != null) {
				loadedLevelName = _pendingLevel;
				_pendingLevel = null;
				building = new List<GameObject>();
				levels[loadedLevelName]();
				scene = building;
				building = null;
			}
		}

		// Script messages are private methods, so they are found by name.
		static void Send(MonoBehaviour argBehaviour, string argMessage, params object[] argArguments) {
			argBehaviour.GetType().GetMethod(argMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(argBehaviour, argArguments);
		}
	}
}
