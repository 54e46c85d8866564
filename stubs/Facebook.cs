// Stand-in for Prime31's Facebook plugin (FacebookAndroid, FacebookManager, Facebook.graphRequest, HTTPVerb), written from
// the game's calls. A sign-in for one local player whose id and name the host sets (Facebook.localUserId/localUserName);
// graph requests answer at once from the players who signed in and the scores they posted, kept in the host's server file
// (ServerFile) when it names one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
		/// <summary>
		/// permissions are ignored, and the session opens at once, raising sessionOpenedEvent
		/// before this returns. The Prime31 plugin shows the Facebook login and raises the event
		/// later.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions)
		{
			Facebook.SignIn();
			Debug.Log("Facebook: session opened for " + Facebook.localUserName);
			FacebookManager.RaiseSessionOpened();
		}

		public static bool isSessionValid() { return Facebook.sessionOpen; }

		/// <summary>
		/// A made-up token, unlike the plugin, which returns the session's real access token.
		/// </summary>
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
		internal static bool sessionOpen;
		class Account { public string id, name; public long? score; }
		static readonly List<Account> players = new List<Account>();   // in sign-in order; no score until one is posted

		public static readonly Facebook instance = new Facebook();

		// The players as the server holds them: the server file's, or none without a file; no session open yet.
		public static void Restart()
		{
			sessionOpen = false;
			players.Clear();
			foreach (string[] f in ServerFile.Read("facebook")) players.Add(new Account { id = f[0], name = f[1], score = f[2] == "" ? null : long.Parse(f[2]) });
		}

		internal static void SignIn()
		{
			sessionOpen = true;
			Player(localUserId);
			Store();
		}

		static void Store() { ServerFile.Write("facebook", players.ConvertAll(p => new[] { p.id, p.name, p.score.ToString() })); }

		// The account of that id; the local player's takes the name the host gave.
		static Account Player(string id)
		{
			Account a = players.Find(p => p.id == id);
			if (a == null) players.Add(a = new Account { id = id, name = id });
			if (id == localUserId) a.name = localUserName;
			return a;
		}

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
				Player(id).score = Convert.ToInt64(parameters["score"]);
				Store();
				result = true;
			}
			else if (parts.Length == 2 && parts[1] == "scores" && httpMethod == HTTPVerb.GET)
			{
				// "me/scores": the player's own score; any other "<app>/scores": every posted score, highest first
				ArrayList data = new ArrayList();
				foreach (Account a in players.Where(p => p.score != null && (parts[0] != "me" || p.id == localUserId)).OrderByDescending(p => p.score))
					data.Add(new Hashtable { { "score", a.score.Value }, { "user", User(a.id) } });
				result = new Hashtable { { "data", data } };
			}
			else
				error = "unsupported graph request: " + httpMethod + " " + graphPath;
			if (completionHandler != null) completionHandler(error, result);
		}

		static Hashtable User(string id)
		{
			Account a = players.Find(p => p.id == id);
			return new Hashtable { { "id", id }, { "name", id == localUserId ? localUserName : a != null ? a.name : id } };
		}
	}
}
