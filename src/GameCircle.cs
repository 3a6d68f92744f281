/*
 * Connects the shared achievement and leaderboard logic to the GameCircle client. Authenticate
 * subscribes to the client's ready and not-ready events and then initialises it. Whichever event
 * fires unsubscribes both, records the result and hands it to OnAuthenticationCompleted in the
 * base class. Achievement and score reports are sent only once signed in, and their result events
 * are routed back to the base-class completion methods. IsAvailable reports false.
 */
using UnityEngine;

using GooglePlayGames.BasicApi;

/// <summary>
/// GameCircle logic.
/// </summary>
public class GameCircle : SocialPlatform 
{
	
	//======================
	// PROPERTIES
	//======================
	
	public override bool Authenticated
	{
		get
		{
			return m_isAuthenticated;
		}
	}
	
	public override bool IsAvailable
	{
		get
		{
			return false;
		}
	}
	
	//======================
	// VARIABLES
	//======================
	
	bool m_isAuthenticated = false;
	
	/// <summary>
	/// Number of achievement updates sent and still waiting for a result event; 0 means the result
	/// handlers are not subscribed.
	/// </summary>
	int m_achievementReportsInFlight = 0;
	
	int m_scoreReportsInFlight = 0;
	
	//======================
	// PUBLIC
	//======================
	
	public override void Authenticate()
	{
		// Returning when already signed in keeps a second call from subscribing the ready handlers
		// again.
		if( Authenticated )
		{
			return;
		}
		
		base.Authenticate();
		
		// Subscribed before Init so that a result raised during Init still reaches the handlers.
		AGSClient.ServiceReadyEvent += ServiceReady;
		AGSClient.ServiceNotReadyEvent += ServiceNotReady;
		
		AGSClient.Init( true, true, false );
		
		Debug.Log("GameCircle::Authenticate()");
	}
	
	//======================
	// PROTECTED
	//======================
	
	protected override void LoadAchievementData()
	{
	}
	
	protected override void ReportProgress( string id, float progress )
	{
		if( !Authenticated )
		{
			return;
		}
		
		Debug.Log( "GameCircle::ReportProgress(), " + Authenticated );
		
		base.ReportProgress( id, progress );
		
		// Handlers are added for the first report in flight and removed by the result of the last,
		// so overlapping reports share one subscription and each result is handled once.
		if( m_achievementReportsInFlight++ == 0 )
		{
			AGSAchievementsClient.UpdateAchievementFailedEvent += AchievementReportFailed;
			AGSAchievementsClient.UpdateAchievementSucceededEvent += AchievementReportSucceeded;
		}
		// Each result reaches OnAchievementReportCompleted, which settles the oldest entry in the
		// base class's pending list.
		AGSAchievementsClient.UpdateAchievementProgress( id, progress );
	}
	
	protected override void ReportScore( long score, string leaderboardId )
	{
		if( !Authenticated )
		{
			return;
		}
		
		base.ReportScore( score, leaderboardId );
		
		// Same shared subscription as achievement reports.
		if( m_scoreReportsInFlight++ == 0 )
		{
			AGSLeaderboardsClient.SubmitScoreFailedEvent += LeaderboardReportFailed;
			AGSLeaderboardsClient.SubmitScoreSucceededEvent += LeaderboardReportSucceeded;
		}
		AGSLeaderboardsClient.SubmitScore( leaderboardId, score );
	}
	
	public override void ShowAchievementsView()
	{
		base.ShowAchievementsView();
		
		// Both views open the same GameCircle overlay.
		AGSClient.ShowGameCircleOverlay();
	}
	
	public override void ShowLeaderboardsView()
	{
		base.ShowLeaderboardsView();
		
		AGSClient.ShowGameCircleOverlay();
	}
	
	protected override void Awake()
	{
		// Set before base.Awake, because that loads the id table and keeps only the ids for
		// m_activePlatform.
		m_activePlatform = Platform.GameCircle;
		
		base.Awake();
	}
	//======================
	// PRIVATE
	//======================
	
	private void ServiceReady()
	{
		AGSClient.ServiceReadyEvent -= ServiceReady;
		AGSClient.ServiceNotReadyEvent -= ServiceNotReady;
		
		Debug.Log("GameCircle::ServiceReady()");
		
		// Set before OnAuthenticationCompleted, which resends pending achievements through
		// ReportProgress, and ReportProgress returns early while Authenticated is false.
		m_isAuthenticated = true;
		
		OnAuthenticationCompleted( true );
	}
	
	private void ServiceNotReady( string error )
	{
		AGSClient.ServiceReadyEvent -= ServiceReady;
		AGSClient.ServiceNotReadyEvent -= ServiceNotReady;
		
		Debug.Log("GameCircle::ServiceNotReady(" + error + ")");
		
		// The handlers are gone after either outcome, so another Authenticate call is needed to
		// retry.
		m_isAuthenticated = false;

		OnAuthenticationCompleted( false );
	}
	
	private void AchievementReportSucceeded( string id )
	{
		// Unsubscribes both events whatever the outcome, once no other report is in flight.
		if( --m_achievementReportsInFlight == 0 )
		{
			AGSAchievementsClient.UpdateAchievementFailedEvent -= AchievementReportFailed;
			AGSAchievementsClient.UpdateAchievementSucceededEvent -= AchievementReportSucceeded;
		}
		
		Debug.Log( "GameCircle::AchievementReportSucceeded()" );
		
		OnAchievementReportCompleted( true );
	}
	
	private void AchievementReportFailed( string id, string error )
	{
		if( --m_achievementReportsInFlight == 0 )
		{
			AGSAchievementsClient.UpdateAchievementFailedEvent -= AchievementReportFailed;
			AGSAchievementsClient.UpdateAchievementSucceededEvent -= AchievementReportSucceeded;
		}
		
		Debug.Log( "GameCircle::AchievementReportFailed()" );
		
		OnAchievementReportCompleted( false );
	}
	
	private void LeaderboardReportSucceeded( string id )
	{
		if( --m_scoreReportsInFlight == 0 )
		{
			AGSLeaderboardsClient.SubmitScoreFailedEvent -= LeaderboardReportFailed;
			AGSLeaderboardsClient.SubmitScoreSucceededEvent -= LeaderboardReportSucceeded;
		}
		
		// OnLeaderboardScoreReported only logs the outcome.
		OnLeaderboardScoreReported( true );
	}
	
	private void LeaderboardReportFailed( string id, string error )
	{
		if( --m_scoreReportsInFlight == 0 )
		{
			AGSLeaderboardsClient.SubmitScoreFailedEvent -= LeaderboardReportFailed;
			AGSLeaderboardsClient.SubmitScoreSucceededEvent -= LeaderboardReportSucceeded;
		}
		
		OnLeaderboardScoreReported( false );
	}
}
