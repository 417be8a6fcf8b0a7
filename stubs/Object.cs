// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: a plain replacement of the
// object model the game's scripts call (objects, components, hierarchy, messages). No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, which overloads == and the bool conversion so that a destroyed object compares
	/// equal to null, this stub has no such overload, so a destroyed object is still not null.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal Object Clone()
		{
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// Copies a GameObject with its children and components. Every field of a copied component
		/// that names an object inside the original hierarchy is pointed at its copy; assets stay shared.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Unity also accepts a component here and copies its whole GameObject, but this stub
			// casts the original to GameObject, so any other Object throws InvalidCastException.
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = ((GameObject)original).Copy(copies);
			foreach (Object o in copies.Values) {
				for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(o) is Object target && copies.TryGetValue(target, out Object mapped))
							f.SetValue(o, mapped);
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			Host.doomed.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj is null || obj.destroyed)
				return;
			obj.destroyed = true;
			if (obj is GameObject gameObject)
				gameObject.Teardown();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public bool activeSelf => active;
		internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();

		public void SetActive(bool value)
		{
			// Only the flag changes here, while Unity's SetActive also calls OnEnable or OnDisable
			// on the object's scripts.
			active = value;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		// Calls every method of that name with no or one parameter on every script of this object.
		public void SendMessage(string methodName, object value)
		{
			// When no script has the method, the message is dropped silently here, whereas Unity's
			// SendMessage by default requires a receiver and logs an error.
			foreach (Component c in components.ToArray()) {
				if (!(c is MonoBehaviour))
					continue;
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					int count = m.GetParameters().Length;
					if (m.Name == methodName && count <= 1)
						m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, count == 0 ? null : new object[] { value }, null);
				}
			}
		}

		internal GameObject Copy(Dictionary<Object, Object> copies)
		{
			GameObject copy = (GameObject)Clone();
			copies[this] = copy;
			copy.components = new List<Component>();
			foreach (Component c in components) {
				Component component = (Component)c.Clone();
				component.gameObject = copy;
				if (component is MonoBehaviour behaviour)
					behaviour.started = false;
				copies[c] = component;
				copy.components.Add(component);
			}
			copy.transform = (Transform)copies[transform];
			copy.transform.parentTransform = null;
			copy.transform.children = new List<Transform>();
			foreach (Transform child in transform.children) {
				Transform childCopy = child.gameObject.Copy(copies).transform;
				childCopy.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy);
			}
			Host.objects.Add(copy);
			return copy;
		}

		internal void Teardown()
		{
			foreach (Transform child in transform.children.ToArray())
				DestroyImmediate(child.gameObject);
			foreach (Component c in components) {
				c.destroyed = true;
				Host.Call(c, "OnDestroy");
			}
			transform.parent?.children.Remove(transform);
			Host.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public Animation animation => gameObject.animation;
		public GUIText guiText => GetComponent<GUIText>();

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Host.StartCoroutine(this, routine);
		}
	}

	/// <summary>
	/// Position is the parent's position plus localPosition; rotation and scale do not compound.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
