// Stand-in for the Amazon GameCircle plug-in, a sign-in service that is not on these machines. Init
// answers ready; reports are written to the log and answered on the next frame through the succeeded
// event, or the failed one for progress outside 0 to 100 or a negative score.
using System;
using UnityEngine;

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static void Init( bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync )
	{
		Debug.Log( "AGSClient.Init()" );
		if( ServiceReadyEvent != null ) ServiceReadyEvent();
	}

	public static void ShowGameCircleOverlay()
	{
		Debug.Log( "AGSClient.ShowGameCircleOverlay()" );
	}
}

public static class AGSAchievementsClient
{
	public static event Action<string> UpdateAchievementSucceededEvent;
	public static event Action<string, string> UpdateAchievementFailedEvent;

	public static void UpdateAchievementProgress( string achievementId, float progress )
	{
		Debug.Log( "AGSAchievementsClient.UpdateAchievementProgress(" + achievementId + ", " + progress + ")" );
		Player.Later( () =>
		{
			if( progress < 0f || progress > 100f )
			{
				if( UpdateAchievementFailedEvent != null ) UpdateAchievementFailedEvent( achievementId, "progress out of range" );
			}
			else if( UpdateAchievementSucceededEvent != null ) UpdateAchievementSucceededEvent( achievementId );
		} );
	}
}

public static class AGSLeaderboardsClient
{
	public static event Action<string> SubmitScoreSucceededEvent;
	public static event Action<string, string> SubmitScoreFailedEvent;

	public static void SubmitScore( string leaderboardId, long score )
	{
		Debug.Log( "AGSLeaderboardsClient.SubmitScore(" + leaderboardId + ", " + score + ")" );
		Player.Later( () =>
		{
			if( score < 0 )
			{
				if( SubmitScoreFailedEvent != null ) SubmitScoreFailedEvent( leaderboardId, "negative score" );
			}
			else if( SubmitScoreSucceededEvent != null ) SubmitScoreSucceededEvent( leaderboardId );
		} );
	}
}
