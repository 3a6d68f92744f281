/*
 * Keeps achievement progress for the active social platform and syncs it through the platform
 * subclass. Awake loads a table from the SocialPlatformData resource that maps game ids to the
 * active platform's ids, then loads saved progress and queues every unsynced entry as pending.
 * ReportAchievementProgress updates an entry, queues it, saves it and hands the platform id to the
 * subclass's ReportProgress. The subclass calls OnAchievementReportCompleted for each result,
 * which settles the oldest pending entry, and calls OnAuthenticationCompleted after sign-in, which
 * resends everything pending. Progress is stored in a file through Encryptor, with a backup copy
 * kept beside it.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;
/// <summary>
/// Social platform.
/// </summary>
public class SocialPlatform : MonoBehaviour 
{
	//======================
	// EVENTS
	//======================
	
	public delegate void AuthenticationSucceeded( bool success );
	
	//======================
	// EVENTS->PUBLIC
	//======================
	
	public static event AuthenticationSucceeded onAuthenticationSucceeded = null;
	
	//======================
	// ENUMS
	//======================
	
	public enum Platform
	{
		Unknown 		= 0,
		GameCenter 		= 1,
		GooglePlay		= 2,
		GameCircle		= 3
	}
	
	//======================
	// CLASSES->PUBLIC
	//======================
	
	public class SocialDataHolder
	{
		//======================
		// VARIABLES
		//======================
		
		public Platform platform;
		
		/// <summary>
		/// Stays null when the entry has no child element for the active platform.
		/// </summary>
		public string platformId;
	}
	
	//======================
	// CLASSES->PRIVATE
	//======================
	
	protected class AchievementDataHolder
	{
		//======================
		// VARIABLES
		//======================
		
		public string id;
		
		/// <summary>
		/// Percent complete; callers can pass more than 100, which counts as complete.
		/// </summary>
		public float progress;
		
		/// <summary>
		/// True once the platform has confirmed the last report, or when the entry came from the
		/// platform's own data.
		/// </summary>
		public bool synced;
	}
	
	//======================
	// PUBLIC
	//======================
	
	public static SocialPlatform Instance
	{
		get
		{
			// Unity's overloaded check also treats a destroyed instance as missing. AddComponent
			// runs the new component's Awake at once, which registers the instance and loads its
			// data.
			if( !_instance )
			{
				// Auto create
				
				GameObject go = new GameObject( "GooglePlayGames" );
				
				_instance = go.AddComponent<GooglePlayGameCenter>();
			}
			
			return _instance;
		}
	}
	
	public virtual bool IsAvailable
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool Authenticated
	{
		get
		{
			return false;
		}
	}
	
	public virtual void Authenticate()
	{
		Debug.Log( "SocialPlatform::Authenticate()" );
	}
	
	//----------------------
	
	public virtual void ShowAchievementsView()
	{
		Debug.Log( "SocialPlatform::ShowAchievementsView()" );
	}
	
	//----------------------
	
	public virtual void ShowLeaderboardsView()
	{
		Debug.Log( "SocialPlatform::ShowLeaderboardsView()" );
	}
	
	//----------------------
	
	public void ReportAchievementProgress( string id, float progress )
	{
		// A game id missing from the SocialPlatformData table makes the dictionary throw here.
		string platformId = m_socialAchievementDataDictionary[id].platformId;
		
		Debug.Log( "SocialPlatform::ReportAchievementProgress(" + platformId + ", " + progress + "), Achieved: " + IsAchieved(id) );
		
		// Only an entry at 100 or more that is also synced is skipped; one at 120 that is still
		// unsynced is sent again.
		if( IsAchieved( id ) )
		{
			return;
		}
		
		AchievementDataHolder ad = m_achievementData.Find( achi => achi.id.Equals( id ) );
		
		if( ad == null )
		{
			ad = new AchievementDataHolder();
			ad.id = id;
			
			m_achievementData.Add( ad );
		}
		
		// Overwritten with the latest value, even when it is lower than the stored one.
		ad.progress = progress;
		ad.synced = false;
		
		// The same holder can be queued several times; each report result pops one entry from the
		// front.
		m_achievementPendingList.Add( ad );
		
		// Subclasses skip sending while signed out. The entry then stays unsynced in the save and
		// in the pending list, and goes out with ReportOutOfSyncAchievements after sign-in.
		ReportProgress( platformId, progress );
		
		SaveData();
	}
	
	public void ReportLeaderboardScore( long score, string leaderboardId )
	{
		// Leaderboard ids go through the same kind of table, and a missing id throws here too.
		string platformId = m_socialLeaderboardDataDictionary[leaderboardId].platformId;
		
		Debug.Log( "SocialPlatform::ReportScore(" + platformId + ", " + score + ")" );
		
		ReportScore( score, platformId );
	}

	//======================
	// PROTECTED
	//======================
	
	protected void ReportOutOfSyncAchievements()
	{
		Debug.Log( "SocialPlatform::ReportOutOfSyncAchievements()" );
		
		// Iterates a copy, and empties the list, because ReportAchievementProgress queues each entry
		// again while the loop runs.
		List<AchievementDataHolder> addcopy = new List<AchievementDataHolder>( m_achievementPendingList );
		m_achievementPendingList.Clear();
		
		foreach( AchievementDataHolder ad in addcopy )
		{
			// Entries that are already achieved return early in ReportAchievementProgress, so they
			// drop out of the pending list.
			ReportAchievementProgress( ad.id, ad.progress );
		}
	}
	
	//----------------------
	
	public virtual void ResetAllAchievements()
	{
		Debug.Log( "SocialPlatform::ResetAllAchievements()" );
		
		// Only the local records are cleared; the pending list keeps its entries.
		m_achievementData.Clear();
		
		SaveData();
	}
	
	//----------------------
	
	protected bool IsAchieved( string id )
	{
		AchievementDataHolder ad = m_achievementData.Find( achi => achi.id.Equals( id ) );
		
		if( ad == null )
		{
			return false;
		}
		
		return (ad.progress >= 100f && ad.synced);
	}
	
	//----------------------
	
	protected virtual void LoadAchievementData()
	{
		Debug.Log( "SocialPlatform::LoadAchievementData()" );
	}
	
	//----------------------
	
	protected virtual void ReportScore( long score, string leaderboardId )
	{
		Debug.Log( "SocialPlatform::ReportScore(" + leaderboardId + ", " + score + ")" );
	}
	
	//----------------------
	
	protected virtual void ReportProgress( string id, float progress )
	{
		Debug.Log( "SocialPlatform::ReportProgress(" + id + ", " + progress + ")" );
	}
	
	//----------------------
	
	protected virtual void Awake()
	{
		// Only the first instance survives; later ones destroy their object before loading
		// anything.
		if( _instance == null ) _instance = this;
		else
		{
			Destroy( gameObject ); return;
		}
		
		DontDestroyOnLoad( gameObject );
		
		// The id table depends on m_activePlatform, which subclasses set before calling this
		// method.
		LoadSocialPlatformData();
		
		LoadSavedData();
	}
	
	//----------------------
	
	protected virtual void OnApplicationFocus( bool focus )
	{
	}
	
	//----------------------
	
	protected virtual void OnApplicationPause( bool paused )
	{
	}
	//----------------------
	
	protected void OnAuthenticationCompleted( bool success )
	{
		if( success )
		{
			// Pending achievements are resent before listeners hear of the sign-in.
			ReportOutOfSyncAchievements();
		}
		
		if( onAuthenticationSucceeded != null )
		{
			onAuthenticationSucceeded( success );
		}
		
		Debug.Log( "SocialPlatform::OnAuthenticationCompleted(" + success + ")" );
	}
	
	//----------------------
	
	protected void OnResetAllAchievementsCompleted( bool success )
	{
		// Both lists are cleared whatever the success flag.
		m_achievementData.Clear();
		
		m_achievementPendingList.Clear();
		
		SaveData();
		
		Debug.Log( "SocialPlatform::OnResetAllAchievementsCompleted(" + success + ")" );
	}
	
	//----------------------
	
	protected void OnAchievementReportCompleted( bool success )
	{
		// Results arrive in the order of the reports, so the oldest pending entry is taken; an
		// empty list throws here.
		AchievementDataHolder ad = m_achievementPendingList[ 0 ];
		
		if( ad == null )
		{
			return;
		}
		
		// Marked synced only when the report succeeded; a failed one is saved unsynced, so it is
		// queued again at the next start.
		ad.synced = success;
		m_achievementPendingList.RemoveAt(0);
		
		Debug.Log( "SocialPlatform::OnAchievementReportCompleted(" + ad.id + ", " + ad.progress + ", " + success + ")" );
		
		SaveData();
		
		if( ad.progress >= 100f && success )
		{
			// Only a completed achievement whose report succeeded notifies the UI.
			UIManager.Instance.AchievementUIShown();
		}
	}
	
	//----------------------
	
	protected void OnAchievementDataLoaded( IAchievement[] achievements )
	{
		// Replaces the local records with the platform's list, all marked synced; the pending list
		// is left as it is.
		m_achievementData.Clear();
		
		foreach( IAchievement ia in achievements )
		{
			AchievementDataHolder ad = new AchievementDataHolder();
			ad.id = ia.id;
			// percentCompleted is a double, narrowed here to float.
			ad.progress = (float) ia.percentCompleted;
			ad.synced = true;
			
			m_achievementData.Add( ad );
		}
		
		Debug.Log( "SocialPlatform::OnAchievementDataLoaded()" );
	}
	
	//----------------------
	
	protected void OnLeaderboardScoreReported( bool success )
	{
		Debug.Log( "SocialPlatform::OnLeaderboardScoreReported: " + success );
	}
	
	//----------------------
	
	protected void LoadSocialPlatformData()
	{
		TextAsset textAsset = Resources.Load( "SocialPlatformData", typeof(TextAsset) ) as TextAsset;
		
		XmlDocument xmlDocument = new XmlDocument();
		
		// With no resolver, external DTDs and entities in the XML are not fetched.
		xmlDocument.XmlResolver = null;
		
		xmlDocument.LoadXml( textAsset.text );
		
		XmlNodeList achievementEntries = xmlDocument.GetElementsByTagName( "achievement" );
		
		XmlNodeList leaderboardEntries = xmlDocument.GetElementsByTagName( "leaderboard" );
		
		m_socialAchievementDataDictionary.Clear();
		
		m_socialLeaderboardDataDictionary.Clear();
		
		// For an achievement element with id X and a google_play child, with google_play active, X
		// maps to that child's text. A later matching child overwrites an earlier one, and a
		// repeated id attribute makes Add throw.
		foreach( XmlNode xmlNode in achievementEntries )
		{
			SocialDataHolder socialDataHolder = new SocialDataHolder();
			
			foreach( XmlNode childNode in xmlNode.ChildNodes )
			{
				Platform platform;
				
				switch( childNode.Name )
				{
				case "game_center":
					platform = Platform.GameCenter;
					break;
					
				case "google_play":
					platform = Platform.GooglePlay;
					break;
					
				case "game_circle":
					platform = Platform.GameCircle;
					break;
					
				default:
					platform = Platform.Unknown;
					break;
				}
				
				// Children for other platforms, and unknown element names, are skipped.
				if( platform != m_activePlatform )
				{
					continue;
				}
				
				socialDataHolder.platformId = childNode.InnerText;
				
				socialDataHolder.platform = platform;
			}
			
			m_socialAchievementDataDictionary.Add( xmlNode.Attributes["id"].Value, socialDataHolder );
		}
		
		// Leaderboard entries follow the same rules as achievements.
		foreach( XmlNode xmlNode in leaderboardEntries )
		{
			SocialDataHolder socialDataHolder = new SocialDataHolder();
			
			foreach( XmlNode childNode in xmlNode.ChildNodes )
			{
				Platform platform;
				
				switch( childNode.Name )
				{
				case "game_center":
					platform = Platform.GameCenter;
					break;
					
				case "google_play":
					platform = Platform.GooglePlay;
					break;
					
				case "game_circle":
					platform = Platform.GameCircle;
					break;
					
				default:
					platform = Platform.Unknown;
					break;
				}
				
				if( platform != m_activePlatform )
				{
					continue;
				}
				
				socialDataHolder.platformId = childNode.InnerText;
				
				socialDataHolder.platform = platform;
			}
			
			m_socialLeaderboardDataDictionary.Add( xmlNode.Attributes["id"].Value, socialDataHolder );
		}
	}
	
	//----------------------
	
	protected void SaveData()
	{
		// Save backup file:
		
		try
		{
			// Copies the last saved file to the backup before it is overwritten, so a failed write
			// leaves a readable older copy.
			File.Copy( DataLoader.DataPath + "/AchievementData.xml", DataLoader.DataPath + "/AchievementData_backup.xml", true );
		}
		catch
		{
			Debug.Log("Failed to create a backup copy of the achievements.");
		}
		
		try
		{
			using( StreamWriter outputStream = new StreamWriter( DataLoader.DataPath + "/AchievementData.xml" ) )
			{
				string xmlData = "<achievements>\n";
				
				foreach( AchievementDataHolder ad in m_achievementData )
				{
					// Each entry becomes one element with id, progress and synced attributes, the
					// format that LoadSavedData parses back.
					xmlData += "\t" + "<achievement id = \"" + ad.id + "\" progress = \"" + ad.progress + "\" synced = \"" + ad.synced + "\"></achievement>" + "\n";
				}
				
				xmlData += "</achievements>";
				
				// The whole document is passed through Encryptor.Encrypt and written as one line.
				outputStream.WriteLine( Encryptor.Encrypt( xmlData ) );
				
				Debug.Log( "Achievement data saved successfully!" );
			}
		}
		catch
		{
			Debug.Log( "Achievement data saving failed!" );
			
			// Returning skips the second copy, so the backup is not replaced by a file that failed
			// to write.
			return;
		}
		
		// Update backup file:
		
		try
		{
			// After a good write, the backup is brought level with the main file.
			File.Copy( DataLoader.DataPath + "/AchievementData.xml", DataLoader.DataPath + "/AchievementData_backup.xml", true );
		}
		catch
		{
			Debug.Log("Failed to create a backup copy of the achievements.");
		}
	}
	
	//----------------------
	
	protected void LoadSavedData( bool backup = false )
	{
		m_achievementData.Clear();
		
		m_achievementPendingList.Clear();
		
		// backup is true only on the retry made from the catch below.
		string fname = (backup)? "AchievementData_backup.xml" : "AchievementData.xml";
		
		Debug.Log( "Loading achievement data: " + fname + " (" + backup + ")" );
		
		// A missing main file leaves both lists empty and does not try the backup.
		if( !File.Exists( DataLoader.DataPath + "/" + fname ) )
		{
			return;
		}
		
		try
		{
			using( StreamReader sr = new StreamReader( DataLoader.DataPath + "/" + fname ) )
			{
				XmlDocument xmlDocument = new XmlDocument();
				
				xmlDocument.XmlResolver = null;
				
				string xmlData = Encryptor.Decrypt( sr.ReadToEnd() );
				
				xmlDocument.LoadXml( xmlData );
				
				XmlNodeList xnl = xmlDocument.SelectSingleNode("/achievements").ChildNodes;
			
				foreach( XmlNode xn in xnl )
				{
					AchievementDataHolder ad = new AchievementDataHolder();
					ad.id = xn.Attributes["id"].InnerText;
					ad.progress = float.Parse( xn.Attributes["progress"].InnerText );
					ad.synced = bool.Parse( xn.Attributes["synced"].InnerText );
					
					m_achievementData.Add( ad );
					
					Debug.Log( "Loading achievement: " + ad.id + ", " + ad.progress + ",  " + ad.synced );
					
					// Unsynced entries are queued so they are resent after the next sign-in.
					if( !ad.synced )
					{
						m_achievementPendingList.Add( ad );
					}
				}
				
				if( backup )
				{
					// Reload backup version as the main file.
					
					File.Copy( DataLoader.DataPath + "/AchievementData_backup.xml", DataLoader.DataPath + "/AchievementData.xml", true );
				}
			}
		}
		catch
		{
			// A failed main file is retried once from the backup. If the backup also fails,
			// LoadAchievementData runs instead, which the base class only logs and both subclasses
			// leave empty. Each attempt clears the lists first, so entries read before the error
			// are discarded.
			if( backup )
			{
				LoadAchievementData();
				
				Debug.Log( "Backup corrupted, generating new data." );
			}
			else
			{
				LoadSavedData( true );
				
				Debug.Log( "File corrupted, trying to load backup." );
			}
		}
	}
	
	//======================
	// VARIABLES
	//======================
	
	//->PROTECTED
	
	protected Dictionary<string, SocialDataHolder> 
		m_socialAchievementDataDictionary = new Dictionary<string, SocialDataHolder>();
				
	protected Dictionary<string, SocialDataHolder> 
		m_socialLeaderboardDataDictionary = new Dictionary<string, SocialDataHolder>();
	
	/// <summary>
	/// Local progress records, one per game id, written by SaveData.
	/// </summary>
	protected List<AchievementDataHolder> 			m_achievementData = 
		new List<AchievementDataHolder>();
	
	/// <summary>
	/// Entries sent or waiting to be sent, oldest first; one holder can appear more than once.
	/// </summary>
	protected List<AchievementDataHolder> 			m_achievementPendingList = 
		new List<AchievementDataHolder>();
	
	/// <summary>
	/// Set by each subclass's Awake before base.Awake; it chooses which child elements
	/// LoadSocialPlatformData keeps.
	/// </summary>
	protected Platform 								m_activePlatform;
	
	//->PRIVATE
	
	private static SocialPlatform 			_instance = null;
}
