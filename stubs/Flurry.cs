// Stand-in for the Flurry analytics plug-in: logEvent writes the event to the log.
using UnityEngine;

public class FlurryAgent
{
	public static FlurryAgent Instance { get; } = new FlurryAgent();

	public void logEvent( string eventName )
	{
		Debug.Log( "Flurry event: " + eventName );
	}
}
