// Stand-in for the Unity engine: Time, Application, Debug, Screen and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float deltaTimeValue;
		internal static bool inFixedStep;

		public static float time;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }

		internal static void Reset()
		{
			deltaTimeValue = 0f;
			time = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class Debug
	{
		/// <summary>What the scripts logged, kept for the host and the tests.</summary>
		public static readonly List<string> messages = new List<string>();

		public static void Log(object message) { messages.Add(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Lands in the same list as Log with no error mark, unlike Unity.
		/// </summary>
		public static void LogError(object message) { Log(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value;

		/// <summary>
		/// Appends an unknown name and returns its new index, where Unity returns -1.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName);
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}
}
