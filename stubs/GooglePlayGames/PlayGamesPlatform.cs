// Stand-in for the Google Play Games plugin's social platform: the local user signs in at once,
// reported scores are kept in memory (the best one per leaderboard), and the leaderboard screen is
// printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		
		PlayGamesUser user = new PlayGamesUser();
		Dictionary<string, long> bestScores = new Dictionary<string, long>();
		
		/// <summary>
		/// Makes this platform the one behind Social.
		/// </summary>
		public static void Activate()
		{
			if (instance == null)
			{
				instance = new PlayGamesPlatform();
			}
			Social.Active = instance;
			OurUtils.Logger.Print("activated");
		}
		
		public ILocalUser localUser
		{
			get { return user; }
		}
		
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!bestScores.TryGetValue(board, out best) || score > best)
			{
				bestScores[board] = score;
			}
			OurUtils.Logger.Print("score " + score + " reported to leaderboard " + board + ", best " + bestScores[board]);
			if (callback != null)
			{
				callback(true);
			}
		}
		
		public void ShowLeaderboardUI(string board)
		{
			long best;
			if (bestScores.TryGetValue(board, out best))
			{
				OurUtils.Logger.Print("leaderboard " + board + ": 1. " + user.userName + " " + best);
			}
			else
			{
				OurUtils.Logger.Print("leaderboard " + board + ": no scores yet");
			}
		}
		
		class PlayGamesUser : ILocalUser
		{
			public string userName = "Stand-in Player";
			
			public void Authenticate(Action<bool> callback)
			{
				OurUtils.Logger.Print("signed in as " + userName);
				if (callback != null)
				{
					callback(true);
				}
			}
		}
	}
}
