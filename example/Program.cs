// The console program: starts the game at the splash and plays it from commands read on standard input, one a line.
// Options: --prefs PATH (saved preferences, default payday.prefs beside the program), --server PATH (the App42 and Facebook
// servers' data, default payday.server beside the program), --fb-id ID, --fb-name NAME, --seed N.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Printed in the start banner, for the help command and after any unknown command.
	/// </summary>
	const string Help = "commands: run SECONDS | press NAME | stick X Y | stick off | key escape | background | foreground | show | controls | help | quit";

	public static int Main(string[] args)
	{
		// Both files default to the program's own folder, not the working directory, so runs
		// started from anywhere share the same saved state.
		string prefs = Path.Combine(AppContext.BaseDirectory, "payday.prefs"), fbId = "10001", fbName = "Local Player";
		string server = Path.Combine(AppContext.BaseDirectory, "payday.server");
		// Without --seed each run gets a different random sequence; a seed that int.Parse cannot
		// read throws and ends the program.
		int seed = Environment.TickCount;
		// Options are read as name-value pairs, so a last option with no value is skipped:
		// "--seed" alone keeps the tick-count seed.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--prefs": prefs = args[i + 1]; break;
				case "--server": server = args[i + 1]; break;
				case "--fb-id": fbId = args[i + 1]; break;
				case "--fb-name": fbName = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Host.Start(prefs, seed, fbId, fbName, server);
		// One second of frames runs before the banner, so the scene it names is the one reached
		// after that first second.
		Host.Run(1);
		Console.WriteLine("> Payday Defenders started (" + EngineHost.CurrentScene + "), preferences in " + prefs + ", servers' data in " + server + ". " + Help);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Text after # is dropped, so "run 2 # wait" runs 2 seconds.
			line = line.Split('#')[0];
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			// Both quit and the end of input leave the loop and reach Host.Quit.
			if (w[0] == "quit") break;
			Console.WriteLine("> " + Do(w, line.Trim()));
		}
		Host.Quit();
		Console.WriteLine("> quit");
		return 0;
	}

	static string Do(string[] w, string line)
	{
		float a, b;
		switch (w[0])
		{
			case "run":
				// The invariant culture makes "0.5" parse the same under any locale.
				if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)) return "usage: run SECONDS";
				// Host.Run would do nothing here without saying so; this reports why.
				if (Host.InBackground) return "the app is in the background: nothing runs (foreground to go on)";
				Host.Run(a);
				return "ran " + a + " s, scene " + EngineHost.CurrentScene;
			case "press":
				if (w.Length < 2) return "usage: press NAME";
				// The name is the rest of the trimmed line rather than w[1], so a name with spaces
				// such as "Main Camera" stays whole.
				return Host.Press(line.Substring(w[0].Length).Trim());
			case "stick":
				if (w.Length == 2 && w[1] == "off") { Host.StickOff(); return "stick released"; }
				if (w.Length < 3 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
					|| !float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b)) return "usage: stick X Y | stick off";
				// "stick 0 0" has no direction, so Host.Stick lets go and this reports a release.
				return Host.Stick(a, b) ? "stick held towards " + a + ", " + b : "stick released";
			case "key":
				if (w.Length == 2 && w[1] == "escape") { Host.Key(KeyCode.Escape); return "escape pressed (seen on the next frame)"; }
				return "usage: key escape";
			case "background": Host.Background(); return "app sent to the background";
			case "foreground": Host.Foreground(); return "app back in the foreground";
			case "show": return Host.Show();
			case "controls": return Host.Controls();
			case "help": return Help;
			default: return "unknown command; " + Help;
		}
	}
}
