// Stand-in for Unity 4's services: Time, WaitForSeconds, Application, PlayerPrefs, Debug, WWW and
// WWWForm (the network and the game's servers), ScriptableObject, SerializeField and JsonUtility.
// Each records what the game asked where the host can read it; none answers with canned data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		internal float until;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>Host side: every URL the game opened, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>Ends the current scene; the host stands up the next one.</summary>
		public static void LoadLevel(string name)
		{
			Debug.Log("Application.LoadLevel(" + name + ")");
			loadedLevelName = name;
			Player.EndScene();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL(" + url + ")");
			OpenedURLs.Add(url);
		}
	}

	/// <summary>Values kept in memory for the run; DeleteAll is a fresh install.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			var line = message == null ? "Null" : message.ToString();
			Player.Log.Add(line);
			if (Player.echo) Console.WriteLine(line);
		}

		public static void LogError(object message) { Log("Error: " + message); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>A request to the network: recorded with its form, done at once, answered with what the host gives for that URL.</summary>
	public class WWW
	{
		/// <summary>Host side: every request the game made, with its form's fields.</summary>
		public static readonly List<(string url, Dictionary<string, string> fields)> Requests = new List<(string, Dictionary<string, string>)>();
		/// <summary>Host side: what the servers answer, by URL (empty when not given).</summary>
		public static readonly Dictionary<string, string> Answers = new Dictionary<string, string>();

		public string text { get; }
		public bool isDone { get { return true; } }

		public WWW(string url, WWWForm form)
		{
			var fields = form.fields.ToDictionary(f => f.Key, f => f.Value);
			Requests.Add((url, fields));
			Debug.Log("WWW POST " + url + " " + string.Join("&", form.fields.Select(f => f.Key + "=" + f.Value)));
			text = Answers.TryGetValue(url, out var answer) ? answer : "";
		}

		/// <summary>Percent-escapes the UTF-8 bytes, a space as '+', as Unity does.</summary>
		public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
	}

	public class ScriptableObject : Object
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}
}
