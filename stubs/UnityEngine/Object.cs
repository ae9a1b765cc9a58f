// Stand-in for the Unity engine: objects, components and the scene that holds them. Only what the
// game's scripts and the host call; no drawing, no real sound, no editor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// Accepts only a GameObject and copies its own components but not its children, unlike
		/// Unity, which clones any Object and a GameObject's whole hierarchy.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent)
		{
			return ((GameObject)original).CopyUnder(parent);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// Components of the loaded scene's active objects, in the order they were made.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in GameObject.s_scene.ToArray())
			{
				if (gameObject.activeInHierarchy)
				{
					found.AddRange(gameObject.m_components.FindAll(component => component is T).ConvertAll(component => (T)(Object)component));
				}
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}

		// Moves the component's own time on by one frame: audio and physics.
		internal virtual void Advance(float deltaTime)
		{
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
	}

	public class GameObject : Object
	{
		// The loaded scene's objects; SceneManager empties it when another scene loads.
		internal static readonly List<GameObject> s_scene = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();

		private bool m_active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			s_scene.Add(this);
		}

		public Transform transform { get; }

		public bool activeInHierarchy
		{
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name)
		{
			return s_scene.Find(gameObject => gameObject.name == name && gameObject.activeInHierarchy);
		}

		/// <summary>
		/// No Awake or OnEnable runs here, unlike Unity, which calls Awake as the component is
		/// added; Start comes later from Engine.Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)m_components.Find(component => component is T);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < s_scene.Count; i++)
			{
				if (s_scene[i].transform.parent == transform)
				{
					found = s_scene[i].GetComponentInChildren<T>();
				}
			}
			return found;
		}

		public void SetActive(bool value)
		{
			m_active = value;
		}

		internal GameObject CopyUnder(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			foreach (Component component in m_components)
			{
				if (!(component is Transform))
				{
					Component componentCopy = component.Copy();
					componentCopy.gameObject = copy;
					copy.m_components.Add(componentCopy);
				}
			}
			return copy;
		}
	}

	public class Transform : Component
	{
		public Transform parent { get; set; }

		public Vector3 localPosition { get; set; }

		/// <summary>
		/// Only parent offsets add up here; Unity's parent rotation and scale do not apply.
		/// </summary>
		public Vector3 position
		{
			get
			{
				if (parent == null)
				{
					return localPosition;
				}
				Vector3 parentPosition = parent.position;
				return new Vector3(parentPosition.x + localPosition.x, parentPosition.y + localPosition.y);
			}
			set
			{
				Vector3 parentPosition = parent == null ? new Vector3(0f, 0f) : parent.position;
				localPosition = new Vector3(value.x - parentPosition.x, value.y - parentPosition.y);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}
}
