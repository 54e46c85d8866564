// Storage for the server stand-ins (App42's scoreboard, Facebook's players and scores): one text file that the host names,
// read when the game starts and written on each change, as a server keeps its data. With no file named, data stays in memory.
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class ServerFile
{
	public static string Path;

	// The rows (tab-separated fields) of one server's part of the file.
	internal static List<string[]> Read(string server)
	{
		if (Path == null || !File.Exists(Path)) return new List<string[]>();
		return File.ReadAllLines(Path).Select(l => l.Split('\t')).Where(f => f[0] == server).Select(f => f.Skip(1).ToArray()).ToList();
	}

	// Replaces one server's part of the file, keeping the other's.
	internal static void Write(string server, IEnumerable<string[]> rows)
	{
		if (Path == null) return;
		IEnumerable<string> others = File.Exists(Path) ? File.ReadAllLines(Path).Where(l => l.Split('\t')[0] != server) : new string[0];
		File.WriteAllLines(Path, others.Concat(rows.Select(r => server + "\t" + string.Join("\t", r.Select(f => f.Replace('\t', ' '))))).ToList());
	}
}
