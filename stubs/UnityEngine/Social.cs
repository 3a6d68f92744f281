// Stand-in for the Unity engine's social API: Social hands each call to the active platform, which
// a plug-in sets. The default platform, Local, has no service behind it: nobody signs in and every
// report fails.
using System;

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		private static ISocialPlatform s_active;

		public static ISocialPlatform Active
		{
			get { return s_active ?? (s_active = new Local()); }
			set { s_active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress( string achievementID, double progress, Action<bool> callback )
		{
			Active.ReportProgress( achievementID, progress, callback );
		}

		public static void ReportScore( long score, string board, Action<bool> callback )
		{
			Active.ReportScore( score, board, callback );
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress( string achievementID, double progress, Action<bool> callback );
		void ReportScore( long score, string board, Action<bool> callback );
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate( Action<bool> callback );
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }

		public bool authenticated { get { return false; } }

		public void Authenticate( Action<bool> callback )
		{
			callback( false );
		}

		public void ReportProgress( string achievementID, double progress, Action<bool> callback )
		{
			callback( false );
		}

		public void ReportScore( long score, string board, Action<bool> callback )
		{
			callback( false );
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}

// Named by the scripts; nothing of theirs is used.
namespace UnityEngine.SocialPlatforms.GameCenter
{
}

namespace UnityEngine.SocialPlatforms.Impl
{
}
