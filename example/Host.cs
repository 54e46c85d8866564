// The host's part of Unity, for the console program and the tests: start at the splash, run frames, touch a control
// (as tk2d's raycast would reach it), hold the movement stick, keys, app pause/resume/quit, and a text view of the game.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp.game;
using drarifen.gameControl;
using Prime31;

public static class Host
{
	/// <summary>
	/// Half of an 800 by 480 view, which has the same 5:3 shape as the 1280 by 768 screen set in
	/// Start.
	/// </summary>
	public const float ViewHalfWidth = 400, ViewHalfHeight = 240;        // the camera's view in world units (800×480 at 5:3)
	public static readonly Vector3 StickCentre = new Vector3(150, 150, 0); // screen position of the movement stick
	public const float StickReach = 60;

	// serverPath: the file that keeps the App42 and Facebook servers' data between starts and players; null keeps it in memory.
	public static void Start(string prefsPath, int seed = 1, string fbId = "10001", string fbName = "Local Player", string serverPath = null)
	{
		// The engine is reset before anything else, so nothing from an earlier start outlives it.
		// The preferences are loaded before any scene is built, so scripts read the saved values
		// when they start.
		EngineHost.Reset();
		InBackground = false;
		PlayerPrefs.FilePath = prefsPath;
		PlayerPrefs.Load();
		// With the same seed, a run sees the same random draws.
		Random.InitState(seed);
		Screen.width = 1280;
		Screen.height = 768;
		ServerFile.Path = serverPath;
		Facebook.Restart();
		Facebook.localUserId = fbId;
		Facebook.localUserName = fbName;
		GoogleIAB.ResetForTest();
		ScoreBoardService.Restart();
		Upsight.Requests.Clear();
		MoPubAndroid.Requests.Clear();
		// the game's statics as a new process has them
		GC.resetAttributes();
		GC.isLaunched = GC.isSoundEnabled = true;
		GC.isSurvivalMod = GC.isComingFromStore = GC.isComingFromLevelComplete = GC.AdsRemoved = false;
		GC.levelToLoad = GC.App42_userId = GC.App42_userName = GC.App42_fbAccessToken = null;
		GC.xScale = 1;
		LevelCompleteFailSCript.isShowing = false;
		AdrenalineManager.isInGameplay = false;
		InAppHandler.areAdsDisabled = false;
		// Every scene builder has to be registered before the first LoadScene, because a scene is
		// only loaded by its registered name.
		Scenes.RegisterAll();
		EngineHost.LoadScene("SplashScene");
		EngineHost.Broadcast("OnApplicationPause", false);   // as Unity tells the scripts at start-up
	}

	public static bool InBackground;   // between Background() and Foreground() the app gets no frames, as on a phone

	public static void Run(float seconds)
	{
		// While the app is in the background, asking for frames does nothing and time does not
		// move.
		if (!InBackground) EngineHost.Run(seconds);
	}

	public static void Key(KeyCode key) { Input.SimulateKeyDown(key); }

	// Holds the stick towards x, y; false when that is no direction and the stick is let go.
	public static bool Stick(float x, float y)
	{
		Vector3 dir = new Vector3(x, y, 0);
		// A direction of near zero length, such as 0 0, lets the stick go instead of trying to
		// normalize a zero vector.
		if (dir.magnitude < 0.001f) { StickOff(); return false; }
		// Only the direction counts: the touch always lands StickReach from the centre. For
		// example, stick 3 4 touches at (150 + 36, 150 + 48).
		Input.SimulateMouse(StickCentre + dir.normalized * StickReach, true);
		return true;
	}

	public static void StickOff() { Input.SimulateMouse(StickCentre, false); }

	public static void Background()
	{
		InBackground = true;
		EngineHost.Broadcast("OnApplicationPause", true);
	}

	public static void Foreground()
	{
		InBackground = false;
		EngineHost.Broadcast("OnApplicationPause", false);
	}

	public static void Quit() { EngineHost.Broadcast("OnApplicationQuit", null); }

	// A touch on the control named name: read after the pending Starts, as in a Unity frame; reaches it only as tk2d's raycast would, then clicks it.
	public static string Press(string name)
	{
		// Objects made this frame get their Start first, so the fields they set there are in place
		// before the touch.
		EngineHost.StartPending();
		List<tk2dUIItem> items = Items().Where(i => i.name == name).ToList();
		if (items.Count == 0) return "no control named " + name + " here";
		string why = null;
		// Several controls can share a name. The first one a touch reaches gets the click; if none
		// can be reached, the reason given is the last one's.
		foreach (tk2dUIItem item in items)
		{
			why = Blocked(item);
			if (why != null) continue;
			item.SimulateClick();
			return "pressed " + name;
		}
		return name + " can't be pressed: " + why;
	}

	// Why a touch would not reach the control, or null when it would.
	public static string Blocked(tk2dUIItem item)
	{
		GameObject go = item.gameObject;
		if (!go.activeInHierarchy) return "not shown";
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (!item.enabled || (box != null && !box.enabled)) return "disabled";
		Vector3 p = go.transform.position, scale = go.transform.lossyScale;
		// A control scaled to zero on either axis, for example one at the start of a scale tween,
		// cannot be hit.
		if (scale.x == 0 || scale.y == 0) return "not shown yet";
		GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
		if (cam != null)
		{
			Vector3 c = cam.transform.position;
			// The half-width grows with GC.xScale, and one unit of slack is allowed on each side.
			// With the camera at x 0 and xScale 1, a control at x 401 counts as on screen, and one
			// at 401.5 does not.
			if (Mathf.Abs(p.x - c.x) > ViewHalfWidth * GC.xScale + 1 || Mathf.Abs(p.y - c.y) > ViewHalfHeight + 1) return "off screen";
		}
		// Without a collider there is nothing to raycast against, so a control that is shown and
		// on screen counts as reachable.
		if (box == null) return null;
		// The ray goes along +z from far in front, through the control's x and y. Of all the
		// colliders it hits, the one with the lowest z is nearest the camera and takes the touch.
		RaycastHit[] hits = Physics.RaycastAll(new Vector3(p.x, p.y, -100000), Vector3.forward, 1000000);
		Collider first = hits.Select(h => h.collider).OrderBy(c => c.transform.position.z).FirstOrDefault();
		if (first == null) return "not shown yet";
		return first == box ? null : "covered by " + first.name;
	}

	static IEnumerable<tk2dUIItem> Items()
	{
		return EngineHost.SceneObjects().Where(go => go != null).Select(go => go.GetComponent<tk2dUIItem>()).Where(i => i != null);
	}

	// The controls a touch would reach now.
	public static List<string> Pressable()
	{
		// A name shared by several reachable controls is listed once.
		return Items().Where(i => Blocked(i) == null).Select(i => i.name).Distinct().ToList();
	}

	public static string Controls() { return "controls: " + string.Join(", ", Pressable()); }

	// The scene object of that name, an active one first.
	public static GameObject Find(string name)
	{
		List<GameObject> all = EngineHost.SceneObjects().Where(go => go != null && go.name == name).ToList();
		return all.FirstOrDefault(go => go.activeInHierarchy) ?? all.FirstOrDefault();
	}

	public static List<GameObject> Tagged(string tag)
	{
		return EngineHost.SceneObjects().Where(go => go != null && go.activeInHierarchy && go.tag == tag).ToList();
	}

	// The squad: every active unit, the leader first.
	public static List<UnitScript> Squad()
	{
		// OrderBy is stable, so the units after the leader keep their scene order.
		return Tagged("unit").Select(go => go.GetComponent<UnitScript>()).Where(u => u != null).OrderBy(u => u.isLeader ? 0 : 1).ToList();
	}

	static string At(GameObject go) { return "(" + go.transform.position.x.ToString("F0") + ", " + go.transform.position.y.ToString("F0") + ")"; }

	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene " + EngineHost.CurrentScene + (Time.timeScale == 0 ? " (paused)" : ""));
		sb.AppendLine("saved: coins " + PreferenceManager.getCoins() + ", airstrikes " + PreferenceManager.getAirstrikeCount()
			+ ", medikits " + PreferenceManager.getMedicSupport() + ", level " + PreferenceManager.getGameLevel()
			+ ", best " + PreferenceManager.getBestScore() + ", survival best " + PreferenceManager.getSurvivalBestScore());
		// The cast drops the fraction, so 12.9 seconds shows as 12.
		sb.AppendLine("adrenaline " + AdrenalineManager.AdrenalineValue.ToString("F3") + ", next gift in " + (int)DailyGiftManager.TimeTillNextGift() + " s");
		if (GC.getObjectHandler() != null)
		{
			EnemySpawnerScript spawner = GC.getObjectHandler().enemySpawner;
			sb.AppendLine((GC.isSurvivalMod ? "survival" : "campaign") + ": kills " + GC.Enemy_Killed_Count
				+ (spawner != null ? ", enemies sent " + spawner.counter + (GC.isSurvivalMod ? "" : "/" + spawner.totalEnemyInLevel) : "")
				+ (GC.isGameOver ? ", GAME OVER" : "") + (GC.LevelComplete ? ", LEVEL COMPLETE" : ""));
			GameObject cam = Find("Main Camera");
			if (cam != null) sb.AppendLine("  camera " + At(cam));
			foreach (UnitScript u in Squad())
				sb.AppendLine("  unit " + u.type + " " + At(u.gameObject) + " facing " + (u.transform.localScale.x < 0 ? "left" : "right")
					+ " health " + u.currentHealth.ToString("F1") + "/" + u.health.ToString("F0") + (u.isLeader ? " LEADER" : ""));
			foreach (GameObject e in Tagged("enemy"))
				sb.AppendLine("  enemy " + e.name.Replace("(Clone)", "") + " " + At(e));
			foreach (GameObject s in Tagged("stray"))
			{
				UnitBase b = s.GetComponent<UnitBase>();
				sb.AppendLine("  stray " + (b != null ? b.type.ToString() : s.name) + " " + At(s));
			}
			List<GameObject> coins = Tagged("coin");
			// Only the first eight coin positions are listed; the count covers all of them.
			sb.AppendLine("  coins on the ground " + coins.Count + (coins.Count > 0 ? ": " + string.Join(" ", coins.Take(8).Select(At)) : ""));
		}
		List<string> texts = new List<string>();
		foreach (GameObject go in EngineHost.SceneObjects().Where(g => g != null && g.activeInHierarchy))
		{
			TextMesh t = go.GetComponent<TextMesh>();
			tk2dTextMesh t2 = go.GetComponent<tk2dTextMesh>();
			string text = t != null ? t.text : t2 != null ? t2.text : null;
			bool plain = go.name == "Text" || go.name == "text" || t2 != null;   // named by their parent: Hint1/Text, Record0/Score
			if (!string.IsNullOrEmpty(text))
				texts.Add((plain ? go.transform.parent.name + "/" : "") + go.name + "=" + text.Replace("\n", " ").Replace("\r", ""));
		}
		if (texts.Count > 0) sb.AppendLine("texts: " + string.Join("; ", texts));
		// Each bar's x scale is its fill; only bars found active are listed.
		List<string> bars = new[] { "KillBar", "Upgrade1Bar", "Upgrade2Bar", "Upgrade3Bar", "AdrenalineBar" }.Select(Find)
			.Where(b => b != null && b.activeInHierarchy).Select(b => b.name + " " + b.transform.localScale.x.ToString("0.##")).ToList();
		if (bars.Count > 0) sb.AppendLine("bars (x scale): " + string.Join(", ", bars));
		sb.Append(Controls());
		return sb.ToString();
	}
}
