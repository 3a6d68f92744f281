/*
 * Static helpers that turn game events into achievement and leaderboard reports on
 * SocialPlatform.Instance. Counts become a percentage of each tier's threshold and are not capped,
 * so every tier is reported on every call until its stored entry is achieved.
 */
using System;
using UnityEngine;

public class SocialPlatformProxy : UnityEngine.Object
{
	//======================
	// PUBLIC
	//======================
	
	// HEARTS:
	
	public static void CheckForHeartsAchievement( int hearts )
	{
		// With 75 hearts the tiers get 150, 75 and 37.5, so only the first reaches 100.
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_1", (hearts/50f)*100f);
		
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_2", (hearts/100f)*100f);

		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_3", (hearts/200f)*100f);
	}
	
	//----------------------
	
	// WORLDS:
	
	public static void ReportWorldComplete( int world )
	{
		// The id is built from the world number, so each world needs a WORLD_COMPLETED_ entry in
		// the id table.
		SocialPlatform.Instance.ReportAchievementProgress( "WORLD_COMPLETED_" + world, 100f );
	}
	
	//----------------------
	
	// SURVIVAL:
	
	public static void CheckForHeartsAchievementSurvival( int hearts )
	{
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_SURVIVAL_1", (hearts/10f)*100f);
		
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_SURVIVAL_2", (hearts/20f)*100f);
		
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_SURVIVAL_3", (hearts/50f)*100f);
	}
	
	//----------------------
	
	// ENEMIES:
	
	public static void CheckForEnemiesKilledAchievement( int enemies )
	{
		SocialPlatform.Instance.ReportAchievementProgress("ENEMIES_KILLED_1", (enemies/20f)*100f);
		
		SocialPlatform.Instance.ReportAchievementProgress("ENEMIES_KILLED_2", (enemies/50f)*100f);
		
		SocialPlatform.Instance.ReportAchievementProgress("ENEMIES_KILLED_3", (enemies/100f)*100f);
	}
	
	//----------------------
	
	// GRAVITY:
	
	public static void CheckLevelCompletedWithoutMoving()
	{
		if( Fall.Instance.DidMoveInSession )
		{
			return;
		}
		
		SocialPlatform.Instance.ReportAchievementProgress( "LEVEL_COMPLETED_GRAVITY_ONLY", 100f );
	}
	
	//----------------------
	
	// CHESTNUT SUPPORTER:
	
	public static void ReportChestnutSupporter()
	{
		// Called from IAPManager after a successful purchase.
		SocialPlatform.Instance.ReportAchievementProgress( "CHESTNUT_SUPPORTER", 100f );
	}
	
	//----------------------
	
	// TOP HEARTS:
	
	public static void ReportTopHeartsLeaderboardScore( int hearts )
	{
		// The int count widens to the long score that the leaderboard report takes.
		SocialPlatform.Instance.ReportLeaderboardScore( hearts, "TOP_HEARTS" );
	}
	
	//----------------------
	
	// TOP HEARTS (SURVIVAL):
	
	public static void ReportTopHeartsSurvivalLeaderboardScore( int hearts )
	{
		SocialPlatform.Instance.ReportLeaderboardScore( hearts, "TOP_HEARTS_SURVIVAL" );
	}
}
