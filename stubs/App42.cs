// Stand-in for the App42 (ShepHertz) C# SDK's leaderboard part (ServiceAPI, ScoreBoardService, Game, App42CallBack,
// App42Exception), written from the game's calls. One small scoreboard, shared by every service, answering at once; kept in
// the host's server file (ServerFile) when it names one.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception e);
	}

	public class App42Exception : Exception
	{
		readonly int appErrorCode;
		public App42Exception(string message, int appErrorCode) : base(message)
		{
			this.appErrorCode = appErrorCode;
		}
		public int GetAppErrorCode() { return appErrorCode; }
	}

	public class ServiceAPI
	{
		/// <summary>
		/// Both keys are ignored here. The real ServiceAPI uses them to sign each request to the
		/// App42 server.
		/// </summary>
		public ServiceAPI(string apiKey, string secretKey) { }
		public game.ScoreBoardService BuildScoreBoardService() { return new game.ScoreBoardService(); }
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class Game
	{
		readonly List<Score> scores;
		internal Game(List<Score> scores) { this.scores = scores; }
		public IList<Score> GetScoreList() { return scores; }

		public class Score
		{
			internal string gameName, userName, scoreId;
			internal double value;
			internal FacebookProfile profile;
			public string GetUserName() { return userName; }
			public double GetValue() { return value; }
			public string GetScoreId() { return scoreId; }
			public FacebookProfile GetFacebookProfile() { return profile; }
			internal Score Copy() { return (Score)MemberwiseClone(); }

			public class FacebookProfile
			{
				internal string picture;
				public string GetPicture() { return picture; }
			}
		}
	}

	public class ScoreBoardService
	{
		const int USER_NOT_FOUND = 3013, SCORE_NOT_FOUND = 3002;
		static readonly List<Game.Score> board = new List<Game.Score>();
		static int lastId;

		// The board as the server holds it: the server file's scores, or none without a file.
		public static void Restart()
		{
			board.Clear();
			lastId = 0;
			foreach (string[] f in ServerFile.Read("app42"))
				if (f[0] == "next") lastId = int.Parse(f[1]);
				else board.Add(new Game.Score { gameName = f[1], userName = f[2], value = double.Parse(f[3], CultureInfo.InvariantCulture), scoreId = f[4] });
		}

		static void Store()
		{
			List<string[]> rows = board.ConvertAll(s => new[] { "score", s.gameName, s.userName, s.value.ToString("R", CultureInfo.InvariantCulture), s.scoreId });
			rows.Add(new[] { "next", lastId.ToString() });
			ServerFile.Write("app42", rows);
		}

		public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack)
		{
			Game.Score s = new Game.Score { gameName = gameName, userName = userName, value = gameScore, scoreId = "score-" + (++lastId) };
			board.Add(s);
			Store();
			callBack.OnSuccess(new Game(new List<Game.Score> { s.Copy() }));
		}

		public void GetTopNRankings(string gameName, int max, App42CallBack callBack)
		{
			callBack.OnSuccess(new Game(Rankings(gameName, max, false)));
		}

		// Everyone on this board counts as a friend of the signed-in player.
		public void GetTopNRankersFromFacebook(string gameName, string fbAccessToken, int max, App42CallBack callBack)
		{
			// fbAccessToken is never read here. The real service uses it to fetch the player's
			// Facebook friends and ranks only them.
			callBack.OnSuccess(new Game(Rankings(gameName, max, true)));
		}

		public void GetScoresByUser(string gameName, string userName, App42CallBack callBack)
		{
			List<Game.Score> found = board.FindAll(s => s.gameName == gameName && s.userName == userName).ConvertAll(s => s.Copy());
			if (found.Count == 0)
				callBack.OnException(new App42Exception("No scores found for user " + userName, USER_NOT_FOUND));
			else
				callBack.OnSuccess(new Game(found));
		}

		public void EditScoreValueById(string scoreId, double gameScore, App42CallBack callBack)
		{
			Game.Score s = board.Find(x => x.scoreId == scoreId);
			if (s == null) { callBack.OnException(new App42Exception("Score with id " + scoreId + " does not exist", SCORE_NOT_FOUND)); return; }
			s.value = gameScore;
			Store();
			callBack.OnSuccess(new Game(new List<Game.Score> { s.Copy() }));
		}

		// Each user's best score in that game, highest first (earlier first on ties), at most max of them.
		static List<Game.Score> Rankings(string gameName, int max, bool withProfiles)
		{
			List<Game.Score> best = new List<Game.Score>();
			foreach (Game.Score s in board)
			{
				if (s.gameName != gameName) continue;
				int i = best.FindIndex(b => b.userName == s.userName);
				if (i < 0) best.Add(s);
				else if (s.value > best[i].value) best[i] = s;
			}
			best = best.ConvertAll(s => s.Copy());
			List<Game.Score> ordered = new List<Game.Score>();
			foreach (Game.Score s in best)
			{
				int at = ordered.FindIndex(o => s.value > o.value);
				ordered.Insert(at < 0 ? ordered.Count : at, s);   // stable: ties keep board order
				if (withProfiles) s.profile = new Game.Score.FacebookProfile { picture = "https://graph.facebook.com/" + s.userName + "/picture" };
			}
			return ordered.GetRange(0, Math.Min(Math.Max(max, 0), ordered.Count));
		}
	}
}
