// Stand-in for Prime31's Facebook plugin (FacebookAndroid, FacebookManager, Facebook.graphRequest, HTTPVerb), written from
// the game's calls. A sign-in for one local player whose id, name and picture the host sets (Facebook.localUserId/
// localUserName/localPicture); graph requests answer at once from that profile and from the scores posted to it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		internal static void RaiseSessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	}

	public static class FacebookAndroid
	{
		public static void loginWithReadPermissions(string[] permissions)
		{
			Facebook.sessionOpen = true;
			Debug.Log("Facebook: session opened for " + Facebook.localUserName);
			FacebookManager.RaiseSessionOpened();
		}

		public static bool isSessionValid() { return Facebook.sessionOpen; }

		public static string getAccessToken() { return Facebook.sessionOpen ? "token-" + Facebook.localUserId : ""; }

		public static void showDialog(string dialogType, Dictionary<string, string> parameters)
		{
			List<string> parts = new List<string>();
			if (parameters != null) foreach (KeyValuePair<string, string> p in parameters) parts.Add(p.Key + "=" + p.Value);
			Debug.Log("Facebook dialog " + dialogType + " {" + string.Join(", ", parts) + "}");
		}
	}

	public class Facebook
	{
		public static string localUserId = "10001";
		public static string localUserName = "Local Player";
		public static string localPicture = "";
		internal static bool sessionOpen;
		static readonly Dictionary<string, long> postedScores = new Dictionary<string, long>();   // user id -> score

		public static readonly Facebook instance = new Facebook();

		public static string pictureOf(string userId) { return userId == localUserId ? localPicture ?? "" : ""; }

		public static void ResetForTest() { sessionOpen = false; postedScores.Clear(); }

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
		{
			graphRequest(graphPath, httpMethod, new Dictionary<string, object>(), completionHandler);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			string path = graphPath.TrimStart('/').Split('?')[0];
			string[] parts = path.Split('/');
			string id = parts[0] == "me" ? localUserId : parts[0];
			string error = null;
			object result = null;
			if (parts.Length == 1 && httpMethod == HTTPVerb.GET)
				result = User(id);
			else if (parts.Length == 2 && parts[1] == "scores" && httpMethod == HTTPVerb.POST && id == localUserId && parameters != null && parameters.ContainsKey("score"))
			{
				postedScores[id] = Convert.ToInt64(parameters["score"]);
				result = true;
			}
			else if (parts.Length == 2 && parts[1] == "scores" && httpMethod == HTTPVerb.GET)
			{
				// "me/scores": the player's own score; any other "<app>/scores": every posted score, highest first
				List<KeyValuePair<string, long>> rows = new List<KeyValuePair<string, long>>();
				foreach (KeyValuePair<string, long> s in postedScores)
					if (parts[0] != "me" || s.Key == localUserId) rows.Add(s);
				rows.Sort((a, b) => b.Value.CompareTo(a.Value));
				ArrayList data = new ArrayList();
				foreach (KeyValuePair<string, long> s in rows)
					data.Add(new Hashtable { { "score", s.Value }, { "user", User(s.Key) } });
				result = new Hashtable { { "data", data } };
			}
			else
				error = "unsupported graph request: " + httpMethod + " " + graphPath;
			if (completionHandler != null) completionHandler(error, result);
		}

		static Hashtable User(string id)
		{
			return new Hashtable { { "id", id }, { "name", id == localUserId ? localUserName : id } };
		}
	}
}
