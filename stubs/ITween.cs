// Stand-in for iTween (the tweening library), written from the game's calls: MoveTo by arguments or by Hash.
// Moves the world position over the time on EngineHost.Tick (scaled time); a new MoveTo on an object replaces its running one.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeInCirc }

	class Move { public GameObject target; public Vector3 from, to; public float time, passed; public EaseType ease; }

	static readonly List<Move> moves = new List<Move>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		moves.RemoveAll(m => ReferenceEquals(m.target, target));
		moves.Add(new Move {
			target = target, from = target.transform.position, to = (Vector3)args["position"],
			time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f,
			ease = args.ContainsKey("easeType") ? (EaseType)args["easeType"] : EaseType.linear
		});
		EngineHost.Tick -= Update;   // (re)hook: EngineHost.Reset drops Tick subscribers
		EngineHost.Tick += Update;
	}

	static void Update()
	{
		foreach (Move m in moves.ToArray())
		{
			if (m.target == null) { moves.Remove(m); continue; }
			m.passed += Time.deltaTime;
			float t = m.time > 0 ? Mathf.Clamp01(m.passed / m.time) : 1;
			if (m.ease == EaseType.easeInCirc) t = 1 - Mathf.Sqrt(1 - t * t);
			m.target.transform.position = m.from + (m.to - m.from) * t;
			if (m.passed >= m.time) moves.Remove(m);
		}
	}
}
