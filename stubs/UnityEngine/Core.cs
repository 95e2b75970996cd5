// Stand-in for Unity's engine (UnityEngine): objects, game objects, components and transforms.
// Only the members the game's scripts and the host call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		[NonSerialized] internal bool destroyed;
		internal virtual bool isDestroyed => destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.isDestroyed, bNull = b is null || b.isDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy) copy.Activate();
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name) { tag = source.tag };
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var added = (Component)Activator.CreateInstance(c.GetType());
				added.gameObject = go;
				go.components.Add(added);
				map[c] = added;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies every field but the [NonSerialized] ones, pointing references into the copied hierarchy at the copy.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			// Private fields without [SerializeField] are copied too, unlike Unity, which copies
			// only serialized fields.
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object value = f.GetValue(from);
					if (value is Object o && !(o is null) && map.TryGetValue(o, out Object mapped)) value = mapped;
					else if (value is Object[] array) {
						var copied = (Object[])array.Clone();
						for (int i = 0; i < copied.Length; i++) {
							if (!(copied[i] is null) && map.TryGetValue(copied[i], out Object m)) copied[i] = m;
						}
						value = copied;
					}
					f.SetValue(to, value);
				}
			}
		}

		/// <summary>Every component of type T on an active object.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			var found = new List<T>();
			foreach (GameObject go in Engine.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is T match) found.Add(match);
				}
			}
			return found.ToArray();
		}

		public static void Destroy(Object obj, float t = 0f) {
			if (obj is null) return;
			// A component passed here queues its whole game object, unlike Unity, which removes
			// only that component.
			Engine.destroyQueue.Add((obj as GameObject ?? ((Component)obj).gameObject, Time.time + t));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject") {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivating sends no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Activate();
		}

		// Awake (once) and OnEnable for every active behaviour in this hierarchy, parents first.
		internal void Activate() {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b) b.Wake();
			}
			foreach (Transform child in transform.children.ToArray()) {
				if (child.gameObject.activeSelf) child.gameObject.Activate();
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null here, unlike Unity, which throws.
			foreach (GameObject go in Engine.objects) {
				if (go.tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal override bool isDestroyed => gameObject is null || gameObject.destroyed;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	/// <summary>Position is the parent's position plus localPosition; parents do not scale or rotate children.</summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position {
			get { return parent is null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent is null ? value : value - parent.position; }
		}

		public void SetParent(Transform newParent) {
			Vector3 world = position;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			position = world;
		}

		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
		public void Rotate(Vector3 eulers) { rotation.eulerAngles += eulers; }
	}
}
