/*
 * Connects the shared achievement and leaderboard logic to Google Play Games through Unity's
 * Social API. Authenticate activates PlayGamesPlatform once and then starts sign-in with
 * OnAuthenticationCompleted as the callback, so a successful sign-in resends pending achievements.
 * Reports are sent only while Social.localUser is authenticated, and their callbacks go straight
 * to the base-class completion methods.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms.Impl;
/// <summary>
/// Google play game center logic.
/// </summary>
public class GooglePlayGameCenter : SocialPlatform 
{
	//======================
	// PROPERTIES
	//======================
	
	public override bool Authenticated
	{
		get
		{
			return Social.localUser.authenticated;
		}
	}
	
	public override bool IsAvailable
	{
		get
		{
			return true;
		}
	}
	
	//======================
	// PUBLIC
	//======================
	
	public override void Authenticate()
	{
		if( Authenticated )
		{
			return;
		}
		
		base.Authenticate();
		
		// Activate runs once per session; a later call while still signed out tries sign-in again.
		if( !m_activated )
		{
			Debug.Log( "GooglePlayGameCenter::Activate()" );
			
		    PlayGamesPlatform.Activate();
			
			m_activated = true;
		}
		
		// The callback receives the sign-in result as its bool.
		Social.localUser.Authenticate(OnAuthenticationCompleted);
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
		
		// Only the value sent is rounded: 60 becomes 0 and 130 becomes 100, while the base class
		// has already stored the unrounded 60 or 130 locally.
		progress = (progress < 100f)? 0f : 100f;
		
		base.ReportProgress( id, progress );
		
		Social.ReportProgress( id, progress, OnAchievementReportCompleted );
	}
	
	protected override void ReportScore( long score, string leaderboardId )
	{
		if( !Authenticated )
		{
			return;
		}
		
		base.ReportScore( score, leaderboardId );
		
		Social.ReportScore( score, leaderboardId , OnLeaderboardScoreReported );
	}
	
	public override void ShowAchievementsView()
	{
		base.ShowAchievementsView();
		
		Social.ShowAchievementsUI();
	}

	public override void ShowLeaderboardsView()
	{
		base.ShowLeaderboardsView();

		Social.ShowLeaderboardUI();
	}
	
	protected override void Awake()
	{
		// Set before base.Awake so that the id table loaded there keeps the google_play ids.
		m_activePlatform = Platform.GooglePlay;
		
		PlayGamesPlatform.DebugLogEnabled = true;
		
		base.Awake();
	}
	
	//======================
	// VARIABLES
	//======================

	private bool m_activated = false;
}
