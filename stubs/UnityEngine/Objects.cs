// Stand-in for the Unity engine: objects, components, the scene and prefabs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal static List<GameObject> dying = new List<GameObject>();

		bool dead => destroyed || this is Component c && c.gameObject.destroyed;

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original)
		{
			Transform t = ((GameObject) original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject) original;
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.components.Clear();
			foreach (Component c in source.components)
			{
				Component copy = (Component) c.MemberwiseClone();
				copy.gameObject = go;
				go.components.Add(copy);
			}
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			dying.Add((GameObject) obj);
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static int sceneViews;
		public string tag;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			scene.Add(this);
		}

		// An asset: known by its name, never found by tag, started or updated.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			scene.Remove(go);
			prefabs.Add(name, go);
			return go;
		}

		public Transform transform => (Transform) components[0];
		public Camera camera => (Camera) GetComponent("Camera");
		public NetworkView networkView => (NetworkView) GetComponent("NetworkView");

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type)
						return c;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			// A view of the scene gets the same ID on every peer.
			if (c is NetworkView view && scene.Contains(this))
				view.viewID = new NetworkViewID(++sceneViews);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) => scene.Find(go => go.tag == tag);

		public static GameObject[] FindGameObjectsWithTag(string tag) => scene.FindAll(go => go.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public NetworkView networkView => gameObject.networkView;
		public Component GetComponent(string type) => gameObject.GetComponent(type);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 up => rotation * new Vector3(0, 1, 0);
		public Vector3 right => rotation * new Vector3(1, 0, 0);

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void LookAt(Vector3 point)
		{
			if ((point - position).magnitude > 1e-5f)
				rotation = Quaternion.LookRotation(point - position);
		}
	}

	// Perspective, vertical field of view 60 degrees; screen points in pixels from the bottom-left.
	public class Camera : Component
	{
		static float focal => Screen.height / 2f / MathF.Tan(MathF.PI / 6);

		public Ray ScreenPointToRay(Vector3 point) => new Ray((transform.rotation * new Vector3(
			(point.x - Screen.width / 2f) / focal, (point.y - Screen.height / 2f) / focal, 1)).normalized);

		internal Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			return new Vector3(Screen.width / 2f + p.x / p.z * focal, Screen.height / 2f + p.y / p.z * focal, p.z);
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute
	{
	}
}
