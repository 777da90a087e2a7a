// Stand-in for the rest of the UnityEngine that the game calls: logging, web requests (HttpClient), PlayerPrefs (in
// memory), the system language (the process's culture), the inspector attributes, and the screen and touches,
// which the host sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0)
		{
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => Fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	// A GET, or a POST of the form; it is done when the constructor returns.
	public sealed class WWW
	{
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public bool isDone => true;
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			try
			{
				using var response = (form == null ? Client.GetAsync(url) : Client.PostAsync(url, new FormUrlEncodedContent(form.Fields))).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out var value) ? value : defaultValue;
		public static void SetInt(string key, int value) => Ints[key] = value;
	}

	public enum SystemLanguage
	{
		English,
		Russian
	}

	public static class Application
	{
		/// <summary>
		/// Any culture but Russian reads as English here; Unity reports the device's language from
		/// many more.
		/// </summary>
		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspectorAttribute : Attribute
	{
	}

	public static class Screen
	{
		/// <summary>
		/// Writable fields here, set by the host; Unity's width and height are read-only
		/// properties.
		/// </summary>
		public static int width, height;
		public static float dpi;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		/// <summary>
		/// Assignable here so the host can feed touches; Unity's Input.touches is read-only.
		/// </summary>
		public static Touch[] touches = new Touch[0];
	}
}
