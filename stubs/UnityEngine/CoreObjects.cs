// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum HideFlags { HideInHierarchy = 1 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;
		public HideFlags hideFlags;

		public virtual string name { get => objectName; set => objectName = value; }
		/// <summary>
		/// Identity hash codes can repeat between live objects, so IDs here are not guaranteed
		/// unique the way Unity's instance IDs are.
		/// </summary>
		public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);
		public override int GetHashCode() => GetInstanceID();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			// A child object drags its whole root hierarchy into the persistent scene here,
			// whereas Unity only accepts root objects and just warns for a child.
			var go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go != null)
				go.transform.root.gameObject.SetScene(Engine.dontDestroyScene);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, position, rotation);

		public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Engine.Live<T>().Where(o => includeInactive
			|| (o is GameObject g ? g.activeInHierarchy : o is Behaviour b ? b.isActiveAndEnabled : ((Component)(object)o).gameObject.activeInHierarchy)).ToArray();
	}

	public class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal Scene? scene;
		[NonSerialized] bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			scene = Engine.building ? (Scene?)null : Engine.activeScene;
			Engine.Attach(this, new Transform());
			if (scene != null)
				Engine.gameObjects.Add(this);
			foreach (var t in types)
				AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool isPrefab => scene == null;

		internal void SetScene(Scene? s)
		{
			if (scene == null && s != null) Engine.gameObjects.Add(this);
			scene = s;
			foreach (var c in transform.children) c.gameObject.SetScene(s);
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			var was = activeInHierarchy;
			active = value;
			if (!isPrefab && was != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
		}

		public bool CompareTag(string t) => tag == t;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var req = type.GetCustomAttributes<RequireComponent>(true);
			foreach (var r in req)
				foreach (var t in new[] { r.m_Type0, r.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.InitSerialized(c);
			Engine.Attach(this, c);
			Engine.Added(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool inactive)
		{
			if (!inactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var c in go.transform.children) Collect(c.gameObject, list, inactive);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		/// <summary>
		/// options is ignored, so a message that no script handles passes silently even with
		/// RequireReceiver, where Unity logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					Engine.Call(mb, methodName, value);
		}

		/// <summary>
		/// Only exact names are matched, so a path such as "a/b" finds nothing here, unlike Unity,
		/// which walks the hierarchy for it.
		/// </summary>
		public static GameObject Find(string name) => Engine.gameObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined just gives an empty result in this stub, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.gameObjects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken, started;
		bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (go != null && !go.isPrefab && go.activeInHierarchy && awoken)
					Engine.Message(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy && !destroyed;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.Find(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}
		public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
		public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => TransformVector(p) + position;
		public Vector3 TransformVector(Vector3 v)
		{
			var local = localRotation * Vector3.Scale(localScale, v);
			return parentTransform == null ? local : parentTransform.TransformVector(local);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public void LookAt(Vector3 target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target - position, worldUp);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			var rot = rotation;
			var wasActive = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (p != null && p.gameObject.scene != gameObject.scene) gameObject.SetScene(p.gameObject.scene);
			if (!gameObject.isPrefab && wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !wasActive);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		/// <summary>
		/// Root objects keep their order here, while Unity reorders them among the scene's root
		/// objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			var list = parentTransform.children;
			list.Remove(this);
			list.Insert(Math.Min(index, list.Count), this);
		}
		/// <summary>
		/// Only direct children are searched, by exact name, whereas Unity also accepts a
		/// slash-separated path to reach deeper descendants.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
