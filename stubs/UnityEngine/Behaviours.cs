// Stand-in for Unity's engine (UnityEngine): behaviours, engine messages, coroutines, and the frame
// driver (Engine, not a Unity API) that the host and the tests call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				bool was = isEnabled;
				isEnabled = value;
				// Only OnEnable is sent here; setting enabled to false calls no OnDisable, unlike
				// Unity.
				if (!was && value && this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) b.Send("OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;

		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Send("Awake");
			}
			if (enabled) Send("OnEnable");
		}

		internal bool running => awoken && enabled && !isDestroyed && gameObject.activeInHierarchy;

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Calls the named engine message, private ones too; an exception is logged and the frame goes on, as in Unity.
		internal void Send(string message, params object[] args) {
			var key = (GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method)) {
				method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[key] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(this, args);
			} catch (TargetInvocationException e) {
				Engine.Fail(e.InnerException);
			}
		}

		/// <summary>
		/// Returns nothing here, unlike Unity, which returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			var co = new Engine.Coroutine { owner = this, routine = routine };
			if (Engine.Step(co)) Engine.coroutines.Add(co);
		}

		public void StopCoroutine(IEnumerator routine) {
			Engine.coroutines.RemoveAll(co => co.owner == this && co.routine == routine);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	/// <summary>The frame driver for the host and tests: runs 1/60 s frames over every object in the scene.</summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(GameObject target, float time)> destroyQueue = new List<(GameObject, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static Vector3? pendingTap;
		static int frame;

		/// <summary>The last exception a script threw; Unity logs it and goes on.</summary>
		public static Exception lastError;
		/// <summary>Raised by Clear, so stand-ins with static state start again with the scene.</summary>
		public static event Action cleared;

		internal class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float resumeAt;
			public int resumeFrame;
			public bool atEndOfFrame;
		}

		internal static void Fail(Exception e) {
			lastError = e;
			Console.WriteLine("Exception: " + e);
		}

		// Runs the coroutine to its next yield; false once it has ended.
		internal static bool Step(Coroutine co) {
			try {
				if (!co.routine.MoveNext()) return false;
			} catch (Exception e) {
				Fail(e);
				return false;
			}
			co.atEndOfFrame = co.routine.Current is WaitForEndOfFrame;
			co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			co.resumeFrame = co.atEndOfFrame ? frame : frame + 1;
			return true;
		}

		public static void Tap(Vector3 screenPosition) { pendingTap = screenPosition; }

		public static void Focus(bool focus) { Send("OnApplicationFocus", focus); }

		static List<MonoBehaviour> Behaviours() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour b && b.running) list.Add(b);
				}
			}
			return list;
		}

		static void Send(string message, params object[] args) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.running && (message != "Update" && message != "LateUpdate" || b.started)) b.Send(message, args);
			}
		}

		/// <summary>
		/// Time advances exactly 1/60 s per frame, scaled by timeScale, where Unity measures each
		/// real frame.
		/// </summary>
		public static void Frame() {
			frame++;
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 1f / 60f;
			for (List<MonoBehaviour> fresh; (fresh = Behaviours().FindAll(b => !b.started)).Count > 0;) {
				foreach (MonoBehaviour b in fresh) {
					b.started = true;
					b.Send("Start");
				}
			}
			Input.mouseDown = pendingTap.HasValue;
			if (pendingTap.HasValue) Input.mousePosition = pendingTap.Value;
			pendingTap = null;
			Send("Update");
			Triggers();
			RunCoroutines(false);
			Send("LateUpdate");
			RunCoroutines(true);
			foreach (var d in destroyQueue.ToArray()) {
				if (d.time <= Time.time) {
					destroyQueue.Remove(d);
					Remove(d.target);
				}
			}
			Input.mouseDown = false;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner.isDestroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
				else if (co.atEndOfFrame == endOfFrame && co.resumeAt <= Time.time && co.resumeFrame <= frame && coroutines.Contains(co) && !Step(co)) coroutines.Remove(co);
			}
		}

		// OnTriggerEnter to both objects when two active boxes start to overlap.
		static void Triggers() {
			// Sends only OnTriggerEnter between any overlapping boxes, with no isTrigger or
			// Rigidbody needed. Unity requires those and also sends OnTriggerStay and
			// OnTriggerExit.
			BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Length; i++) {
				for (int j = i + 1; j < boxes.Length; j++) {
					if (!boxes[i].Overlaps(boxes[j])) continue;
					now.Add((boxes[i], boxes[j]));
					if (touching.Contains((boxes[i], boxes[j]))) continue;
					SendTrigger(boxes[i], boxes[j]);
					SendTrigger(boxes[j], boxes[i]);
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void SendTrigger(BoxCollider self, BoxCollider other) {
			foreach (Component c in self.gameObject.components.ToArray()) {
				if (c is MonoBehaviour b && b.running && other.gameObject.activeInHierarchy) b.Send("OnTriggerEnter", other);
			}
		}

		static void Remove(GameObject go) {
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
			foreach (Component c in go.components) {
				// Only OnDestroy is sent here; Unity calls OnDisable before it on an active
				// behaviour.
				if (c is MonoBehaviour b && b.awoken) b.Send("OnDestroy");
			}
			go.destroyed = true;
			go.transform.SetParent(null);
			objects.Remove(go);
		}

		/// <summary>Empties the scene and resets time, input and every stand-in's static state.</summary>
		public static void Clear() {
			foreach (GameObject go in objects.ToArray()) Remove(go);
			destroyQueue.Clear();
			coroutines.Clear();
			touching.Clear();
			pendingTap = null;
			lastError = null;
			frame = 0;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.dpi = 420;
			cleared?.Invoke();
		}
	}
}
