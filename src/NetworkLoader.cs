using System.Collections;
using UnityEngine;
/// <summary>
/// Fetches level data from the level server at Globals.SERVER_URL.
/// </summary>
public class NetworkLoader
{
	//======================
	// EVENTS
	//======================
	
	public delegate void NetworkDataLoaded( bool success, string data );
	
	//======================
	// PUBLIC
	//======================
	
	/// <summary>
	/// Coroutine: asks for the level's XML, passing the timestamp of the version wanted, and calls
	/// back with true and the XML, or with false when the request fails or the server refuses it.
	/// </summary>
	public static IEnumerator FetchLevel( int levelID, int timestamp, NetworkDataLoaded callback )
	{
		WWW www = new WWW( Globals.SERVER_URL + levelID + ".xml?timestamp=" + timestamp );
		
		yield return www;
		
		if( !string.IsNullOrEmpty( www.error ) )
		{
			Debug.Log( "NetworkLoader::FetchLevel(" + levelID + ") failed: " + www.error );
			
			callback( false, null );
			
			yield break;
		}
		
		callback( true, www.text );
	}
}
