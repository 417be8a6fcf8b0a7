// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: the player's frame loop,
// time, input, coroutines and the log, driven by the host program (example/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's part of the engine: it resets the world and runs one frame at a time.
	/// </summary>
	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int wakeFrame;
			public float wakeTime;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame;
		static double time;

		public static void Reset(int seed)
		{
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			frame = 0;
			time = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.keysDown.Clear();
			Input.axes.Clear();
			Input.pads = 0;
			Random.InitState(seed);
		}

		/// <summary>
		/// Advances time, calls Start once on each script before its first Update, updates the
		/// scripts of active objects, resumes the coroutines whose wait is over, then destroys what
		/// Destroy was given during the frame.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			frame++;
			time += deltaTime;
			Time.time = (float)time;
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject o in objects.ToArray())
				foreach (Component c in o.components)
					if (c is MonoBehaviour b)
						behaviours.Add(b);
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started && b.gameObject.activeInHierarchy) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.gameObject.activeInHierarchy)
					Call(b, "Update");
			foreach (Routine r in routines.ToArray()) {
				if (r.owner.destroyed)
					routines.Remove(r);
				else if (frame >= r.wakeFrame && Time.time >= r.wakeTime)
					Resume(r);
			}
			foreach (Object o in doomed.ToArray())
				Object.DestroyImmediate(o);
			doomed.Clear();
		}

		// Runs the coroutine up to its first yield now, as Unity does.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Resume(new Routine { owner = owner, body = body });
		}

		static void Resume(Routine r)
		{
			routines.Remove(r);
			if (!r.body.MoveNext())
				return;
			r.wakeFrame = frame + 1;
			r.wakeTime = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			routines.Add(r);
		}

		internal static void Call(Component c, string name)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum KeyCode
	{
		Z,
		Slash,
		LeftArrow,
		RightArrow,
		UpArrow,
		DownArrow
	}

	/// <summary>
	/// The host sets, each frame, which keys (by Unity key name) went down, the raw axis values,
	/// and how many pads are connected.
	/// </summary>
	public static class Input
	{
		public static HashSet<string> keysDown = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static int pads;
		static string[] keyNames = { "z", "/", "left", "right", "up", "down" };

		public static bool GetKeyDown(string name)
		{
			return keysDown.Contains(name);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return GetKeyDown(keyNames[(int)key]);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Fire1" && (GetKeyDown("left ctrl") || GetKeyDown("mouse 0"));
		}

		public static float GetAxisRaw(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0;
		}

		public static string[] GetJoystickNames()
		{
			string[] names = new string[pads];
			for (int i = 0; i < pads; i++)
				names[i] = "pad " + (i + 1);
			return names;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Screen
	{
		public static bool showCursor = true;
	}
}
