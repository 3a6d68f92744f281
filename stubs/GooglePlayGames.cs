// Stand-in for the Google Play Games plug-in, a sign-in service that is not on these machines.
// Activate makes a new platform the engine's active one; signing in succeeds unless a test's own call
// cancels it; reports and views are written to the log and answered through their callbacks.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled { get; set; }

		private static bool s_cancelNextSignIn;

		// For tests only: the user cancels the next sign-in.
		public static void CancelNextSignIn()
		{
			s_cancelNextSignIn = true;
		}

		public static void Activate()
		{
			Social.Active = new PlayGamesPlatform();
		}

		public ILocalUser localUser { get { return this; } }

		public bool authenticated { get; private set; }

		public void Authenticate( Action<bool> callback )
		{
			authenticated = !s_cancelNextSignIn;
			s_cancelNextSignIn = false;
			Log( "Authenticate()" );
			callback( authenticated );
		}

		public void ReportProgress( string achievementID, double progress, Action<bool> callback )
		{
			Log( "ReportProgress(" + achievementID + ", " + progress + ")" );
			callback( true );
		}

		public void ReportScore( long score, string board, Action<bool> callback )
		{
			Log( "ReportScore(" + board + ", " + score + ")" );
			callback( true );
		}

		public void ShowAchievementsUI()
		{
			Log( "ShowAchievementsUI()" );
		}

		public void ShowLeaderboardUI()
		{
			Log( "ShowLeaderboardUI()" );
		}

		private static void Log( string message )
		{
			if( DebugLogEnabled ) Debug.Log( "PlayGamesPlatform." + message );
		}
	}
}

// Named by the scripts; nothing of theirs is used.
namespace GooglePlayGames.BasicApi
{
}

namespace GooglePlayGames.BasicApi.Events
{
}

namespace GooglePlayGames.BasicApi.SavedGame
{
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
}
