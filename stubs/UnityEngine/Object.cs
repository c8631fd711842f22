// Stand-in for Unity 3.x's object model (Object, GameObject, Component, Behaviour, MonoBehaviour),
// written from the game's call sites: objects read as null once destroyed, Instantiate deep-copies a
// GameObject hierarchy, and the frame loop in Engine.cs sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (ReferenceEquals(b, null))
			{
				return !a;
			}
			if (ReferenceEquals(a, null))
			{
				return !b;
			}
			return false;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			GameObject root = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(root, map);
			copy.name = root.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component source = pair.Key as Component;
				if (source != null && !(source is Transform))
				{
					CopyFields(source, (Component)pair.Value, map);
				}
			}
			Engine.Created(copy);
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is Component ? ((Component)copy).transform : ((GameObject)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.activeSelf = source.activeSelf;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components)
			{
				if (!(component is Transform))
				{
					Component c = copy.CreateComponent(component.GetType());
					if (component is Behaviour)
					{
						((Behaviour)c).enabled = ((Behaviour)component).enabled;
					}
					map[component] = c;
				}
			}
			foreach (Transform child in source.transform)
			{
				GameObject childCopy = CopyHierarchy(child.gameObject, map);
				childCopy.transform.SetParentLocal(copy.transform);
			}
			return copy;
		}

		// Copies what Unity would serialize: public fields of serializable types, with references into
		// the copied hierarchy pointing at the copies.
		private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			// Unlike Unity, private fields marked SerializeField are not copied, public fields
			// marked NonSerialized are, and fields whose type is the game's own Serializable class
			// or struct keep the new component's defaults, since IsSerializable rejects them.
			for (Type t = source.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (!field.IsInitOnly && IsSerializable(field.FieldType))
					{
						field.SetValue(copy, Remap(field.GetValue(source), map));
					}
				}
			}
		}

		private static bool IsSerializable(Type type)
		{
			if (type.IsArray)
			{
				return IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && type.Namespace == "UnityEngine");
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Here the object is removed and reads as null at once, while Unity waits until the end of
		/// the current frame's update to destroy it, so code later in this frame no longer finds it
		/// here.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.transform.parent != null)
				{
					go.transform.parent.children.Remove(go.transform);
				}
				go.DestroyTree();
			}
			else if (obj is Component && !(obj is Transform))
			{
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				c.MarkDestroyed();
			}
			else
			{
				// A Transform lands here and only the Transform reads as null afterwards. Unity
				// refuses to destroy a Transform, logs an error and leaves it as it was.
				obj.destroyed = true;
			}
		}

		public static void Destroy(Object obj, float delay)
		{
			Engine.DestroyLater(obj, Time.time + delay);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeSelf)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		/// <summary>Hidden by a UI panel put away, not by the game: the panel shows it again when brought back in.</summary>
		internal bool awayWithPanel;
		internal bool isPrefab;
		private readonly Transform ownTransform;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = (Transform)CreateComponent(typeof(Transform));
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>This object's own flag: a parent's flag does not stop its children.</summary>
		public bool active
		{
			get { return activeSelf; }
			set
			{
				// What the game shows inside a panel put away waits for the panel to come back in.
				awayWithPanel = value && ownTransform.parent != null && ownTransform.parent.gameObject.awayWithPanel;
				activeSelf = value && !awayWithPanel;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in ownTransform.children.ToArray())
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		internal Component CreateComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = CreateComponent(type);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeSelf)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
			}
			foreach (Transform child in ownTransform.children)
			{
				child.gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Live())
			{
				if (go.activeSelf && go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in ownTransform.children.ToArray())
			{
				child.gameObject.DestroyTree();
			}
			foreach (Component c in components.ToArray())
			{
				c.MarkDestroyed();
			}
			destroyed = true;
			Engine.Removed(this);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public Renderer renderer
		{
			get { return owner.renderer; }
		}

		public Animation animation
		{
			get { return owner.animation; }
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		internal virtual void MarkDestroyed()
		{
			if (destroyed)
			{
				return;
			}
			destroyed = true;
			if (this is MonoBehaviour && !owner.isPrefab)
			{
				Engine.Send((MonoBehaviour)this, "OnDestroy");
			}
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		/// <summary>Turning a component back on calls OnEnabled.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			// Turning a component off sends nothing here, while Unity sends OnDisable.
			set
			{
				bool wasEnabled = isEnabled;
				isEnabled = value;
				if (value && !wasEnabled)
				{
					OnEnabled();
				}
			}
		}

		internal virtual void OnEnabled()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.InvokeLater(this, methodName, Time.time + time);
		}

	}
}
