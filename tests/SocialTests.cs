using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SocialTests : SceneTest
{
	private static string SavedFile { get { return DataLoader.DataPath + "/AchievementData.xml"; } }

	private static string Saved()
	{
		return Encryptor.Decrypt( File.ReadAllText( SavedFile ) );
	}

	[Fact]
	public void AchievementsWaitForSignInThenAreSentOnce()
	{
		Program.BuildScene();

		SocialPlatformProxy.CheckForHeartsAchievement( 25 );
		// The raw file holds no readable "achievement", so it is not stored as plain text, and a
		// backup copy is written beside it.
		Assert.DoesNotContain( "achievement", File.ReadAllText( SavedFile ) );
		Assert.True( File.Exists( DataLoader.DataPath + "/AchievementData_backup.xml" ) );
		// 25 hearts leaves three achievements saved as unsynced while nobody is signed in.
		Assert.Equal( 3, Count( Saved(), "synced = \"False\"" ) );
		Assert.Equal( 0, Logged( "PlayGamesPlatform.ReportProgress" ) );

		// Google Play gets all or nothing; a cancelled sign-in can be tried again.
		PlayGamesPlatform.CancelNextSignIn();
		// This first attempt is cancelled and leaves the user signed out. Of the next two
		// attempts, Activate is logged only once and each pending achievement is sent once.
		SocialPlatform.Instance.Authenticate();
		Assert.False( SocialPlatform.Instance.Authenticated );
		SocialPlatform.Instance.Authenticate();
		SocialPlatform.Instance.Authenticate();
		Assert.Equal( 1, Logged( "GooglePlayGameCenter::Activate()" ) );
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportProgress(GP_HEARTS_COLLECTED_1, 0)" ) );
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportProgress(GP_HEARTS_COLLECTED_3, 0)" ) );
		Assert.Equal( 3, Count( Saved(), "synced = \"True\"" ) );

		SocialPlatformProxy.ReportChestnutSupporter();
		// Reporting a second time sends nothing new and does not show the achievement UI again.
		SocialPlatformProxy.ReportChestnutSupporter();
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportProgress(GP_CHESTNUT_SUPPORTER, 100)" ) );
		Assert.Equal( 1, Logged( "UIManager::AchievementUIShown()" ) );

		// A Fall object in the scene supplies DidMoveInSession, and its value decides whether the
		// gravity-only achievement is sent.
		Fall fall = new GameObject( "Fall" ).AddComponent<Fall>();
		fall.DidMoveInSession = true;
		SocialPlatformProxy.CheckLevelCompletedWithoutMoving();
		Assert.Equal( 0, Logged( "GP_LEVEL_COMPLETED_GRAVITY_ONLY" ) );
		fall.DidMoveInSession = false;
		SocialPlatformProxy.CheckLevelCompletedWithoutMoving();
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportProgress(GP_LEVEL_COMPLETED_GRAVITY_ONLY, 100)" ) );

		// An unknown id throws KeyNotFoundException instead of being ignored.
		Assert.Throws<KeyNotFoundException>( () => SocialPlatform.Instance.ReportAchievementProgress( "UNKNOWN", 100f ) );
	}

	[Fact]
	public void LeaderboardsAndViewsReachGooglePlay()
	{
		SocialPlatform.Instance.Authenticate();
		SocialPlatformProxy.ReportTopHeartsLeaderboardScore( 40 );
		SocialPlatformProxy.ReportTopHeartsSurvivalLeaderboardScore( 12 );
		SocialPlatform.Instance.ShowAchievementsView();
		SocialPlatform.Instance.ShowLeaderboardsView();

		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportScore(GP_TOP_HEARTS, 40)" ) );
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ReportScore(GP_TOP_HEARTS_SURVIVAL, 12)" ) );
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ShowAchievementsUI()" ) );
		Assert.Equal( 1, Logged( "PlayGamesPlatform.ShowLeaderboardUI()" ) );
	}

	[Fact]
	public void SavedProgressReloadsFromTheFileOrItsBackup()
	{
		SocialPlatformProxy.CheckForHeartsAchievement( 25 );
		string backup = File.ReadAllText( DataLoader.DataPath + "/AchievementData_backup.xml" );

		// A new start resends what was saved unsynced.
		Player.Reset();
		SocialPlatform.Instance.Authenticate();
		// The three hearts reports saved unsynced are sent on this sign-in. The count matches
		// their shared prefix.
		Assert.Equal( 3, Logged( "PlayGamesPlatform.ReportProgress(GP_HEARTS_COLLECTED_" ) );

		// A damaged file: the backup loads and replaces it.
		File.WriteAllText( SavedFile, "damaged" );
		File.WriteAllText( DataLoader.DataPath + "/AchievementData_backup.xml", backup );
		Player.Reset();
		// Getting Instance alone loads the saved data: the damaged file is already back to the
		// backup text before anyone signs in.
		SocialPlatform platform = SocialPlatform.Instance;
		Assert.Equal( backup, File.ReadAllText( SavedFile ) );
		platform.Authenticate();
		// Three more reports, six in all, sent from the restored data.
		Assert.Equal( 6, Logged( "PlayGamesPlatform.ReportProgress(GP_HEARTS_COLLECTED_" ) );
	}

	[Fact]
	public void GameCircleSignsInAndReportsThroughItsEvents()
	{
		GameCircle gameCircle = new GameObject( "GameCircle" ).AddComponent<GameCircle>();
		// Adding a GameCircle component makes it the SocialPlatform instance.
		Assert.Same( gameCircle, SocialPlatform.Instance );

		SocialPlatformProxy.CheckForEnemiesKilledAchievement( 10 );
		Assert.Equal( 0, Logged( "AGSAchievementsClient" ) );
		gameCircle.Authenticate();
		Assert.True( gameCircle.Authenticated );
		// 10 kills are sent as progress 50. The completion handler logs the result a frame later.
		Assert.Equal( 1, Logged( "AGSAchievementsClient.UpdateAchievementProgress(GC_ENEMIES_KILLED_1, 50)" ) );
		Frames( 1 );
		Assert.Equal( 1, Logged( "SocialPlatform::OnAchievementReportCompleted(ENEMIES_KILLED_1, 50, True)" ) );

		// Reports in flight together are each handled once, in order; a failed one stays unsynced.
		SocialPlatformProxy.CheckForHeartsAchievement( 75 );
		SocialPlatformProxy.ReportTopHeartsLeaderboardScore( 40 );
		// Three reports are in flight during the same frame. The asserts below expect one
		// completion line for each.
		SocialPlatformProxy.ReportTopHeartsLeaderboardScore( -1 );
		Frames( 1 );
		// HEARTS_COLLECTED_1 at 150 fails and stays saved unsynced, while HEARTS_COLLECTED_2 at 75
		// succeeds.
		Assert.Equal( 1, Logged( "SocialPlatform::OnAchievementReportCompleted(HEARTS_COLLECTED_1, 150, False)" ) );
		Assert.Equal( 1, Logged( "SocialPlatform::OnAchievementReportCompleted(HEARTS_COLLECTED_2, 75, True)" ) );
		Assert.Contains( "id = \"HEARTS_COLLECTED_1\" progress = \"150\" synced = \"False\"", Saved() );
		Assert.Equal( 1, Logged( "AGSLeaderboardsClient.SubmitScore(GC_TOP_HEARTS, 40)" ) );
		Assert.Equal( 1, Logged( "SocialPlatform::OnLeaderboardScoreReported: True" ) );
		Assert.Equal( 1, Logged( "SocialPlatform::OnLeaderboardScoreReported: False" ) );

		gameCircle.ShowLeaderboardsView();
		Assert.Equal( 1, Logged( "AGSClient.ShowGameCircleOverlay()" ) );

		// The next start resends it.
		Player.Reset();
		new GameObject( "GameCircle" ).AddComponent<GameCircle>().Authenticate();
		Frames( 1 );
		// After the restart the unsynced 150 is sent again, which makes two such lines in the log.
		Assert.Equal( 2, Logged( "UpdateAchievementProgress(GC_HEARTS_COLLECTED_1, 150)" ) );
	}
}
