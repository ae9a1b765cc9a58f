// Stand-in for the Unity engine: its frame loop, input, time, scenes, resources and saved settings.
// The host's side (Engine.Frame, Input.SetFrame, SceneManager.AddScene, Resources.Add) is the
// stand-in's own, not Unity's.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// One frame, as Unity runs scripts: Start once on every new behaviour, then Update on each
		// enabled behaviour of an active object, then audio and physics move on.
		public static void Frame(float deltaTime)
		{
			SceneManagement.SceneManager.LoadPendingScene();
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> starting;
			while ((starting = new List<MonoBehaviour>(Object.FindObjectsOfType<MonoBehaviour>()).FindAll(behaviour => !behaviour.m_started)).Count > 0)
			{
				foreach (MonoBehaviour behaviour in starting)
				{
					behaviour.m_started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour.m_started && behaviour.enabled)
				{
					Call(behaviour, "Update");
				}
			}
			foreach (Component component in Object.FindObjectsOfType<Component>())
			{
				component.Advance(deltaTime);
			}
		}

		private static void Call(MonoBehaviour behaviour, string method)
		{
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		private static HashSet<string> s_held = new HashSet<string>();
		private static HashSet<string> s_heldBefore = new HashSet<string>();
		private static Dictionary<string, float> s_axes = new Dictionary<string, float>();

		// The host's input for the next frame: the buttons held and each axis's value.
		public static void SetFrame(IEnumerable<string> held, Dictionary<string, float> axes)
		{
			s_heldBefore = s_held;
			s_held = new HashSet<string>(held);
			s_axes = axes;
		}

		public static bool GetButton(string buttonName)
		{
			return s_held.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return s_held.Contains(buttonName) && !s_heldBefore.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			return s_axes.TryGetValue(axisName, out float value) ? value : 0f;
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static void Add(string path, Object asset)
		{
			s_assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return s_assets.TryGetValue(path, out Object asset) ? asset : null;
		}
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			return s_values.TryGetValue(key, out string value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			s_values[key] = value;
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		private static string s_pendingScene;

		public static string activeSceneName { get; private set; }

		// The host's scenes: each builds its objects when it loads.
		public static void AddScene(string sceneName, Action build)
		{
			s_builders[sceneName] = build;
		}

		// The load takes effect once the frame is over, before the next one begins.
		public static void LoadScene(string sceneName)
		{
			s_pendingScene = sceneName;
		}

		internal static void LoadPendingScene()
		{
			if (s_pendingScene != null)
			{
				GameObject.s_scene.Clear();
				activeSceneName = s_pendingScene;
				s_pendingScene = null;
				s_builders[activeSceneName]();
			}
		}
	}
}
