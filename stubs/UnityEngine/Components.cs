// Stand-in for Unity's engine (UnityEngine): cameras, box colliders with raycasts and triggers,
// renderers, materials, sprites, particles, textures and UnityEvent. Nothing is drawn. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Looks along +z.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		float halfWidth => orthographicSize * Screen.width / Screen.height;

		/// <summary>For an orthographic camera: a ray along +z from the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 pos) {
			Vector3 offset = new Vector3((pos.x / Screen.width * 2f - 1f) * halfWidth, (pos.y / Screen.height * 2f - 1f) * orthographicSize, 0f);
			return new Ray(transform.position + offset, new Vector3(0f, 0f, 1f));
		}

		public Vector3 WorldToScreenPoint(Vector3 pos) {
			Vector3 d = pos - transform.position;
			return new Vector3((d.x / halfWidth + 1f) / 2f * Screen.width, (d.y / orthographicSize + 1f) / 2f * Screen.height, d.z);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
		public Transform transform => collider?.transform;
	}

	public class Collider : Component { }

	/// <summary>A box of size times the object's scale around its position.</summary>
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		internal Vector3 half => new Vector3(size.x * transform.localScale.x / 2f, size.y * transform.localScale.y / 2f, size.z * transform.localScale.z / 2f);

		internal bool Overlaps(BoxCollider other) {
			Vector3 d = transform.position - other.transform.position, a = half, b = other.half;
			return Math.Abs(d.x) < a.x + b.x && Math.Abs(d.y) < a.y + b.y && Math.Abs(d.z) < a.z + b.z;
		}

		// Distance along the ray to where it enters the box, or null.
		internal float? Entry(Ray ray) {
			float near = 0f, far = float.MaxValue;
			Vector3 c = transform.position, h = half;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
			for (int i = 0; i < 3; i++) {
				if (dir[i] == 0f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return null;
					continue;
				}
				float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : (float?)null;
		}
	}

	public static class Physics {
		/// <summary>The nearest active BoxCollider the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
				float? d = box.Entry(ray);
				if (d.HasValue && d.Value <= maxDistance && d.Value < hit.distance) hit = new RaycastHit { collider = box, distance = d.Value };
			}
			return hit.collider != null;
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) {
			color = source.color;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class MeshRenderer : Component {
		public Material sharedMaterial;
		[NonSerialized] bool ownCopy;
		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material {
			get {
				if (!ownCopy) {
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					ownCopy = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class ParticleSystem : Component {
		public Color startColor;
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture2D : Object {
		public readonly int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

// The scripts name these namespaces without using a type from them; a namespace needs a type to exist.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
