// Stand-in for the iTween plug-in: MoveTo moves the object's x (local with islocal) from where it is
// to the target over `time` seconds of frames, in a straight line, then sends `oncomplete` to the
// object; Stop ends the object's running tweens. The engine stand-in has no time scale, so
// ignoretimescale changes nothing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private float m_from, m_to, m_time, m_elapsed;
	private bool m_local;
	private string m_onComplete;

	public static void MoveTo( GameObject target, Hashtable args )
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_local = args.ContainsKey( "islocal" ) && (bool) args["islocal"];
		tween.m_from = tween.m_local ? target.transform.localPosition.x : target.transform.position.x;
		tween.m_to = Convert.ToSingle( args["x"] );
		tween.m_time = Convert.ToSingle( args["time"] );
		tween.m_onComplete = args["oncomplete"] as string;
	}

	public static void Stop( GameObject target )
	{
		foreach( iTween tween in target.GetComponents<iTween>() ) DestroyImmediate( tween );
	}

	private void Update()
	{
		m_elapsed += Time.deltaTime;
		float t = Math.Min( 1f, m_elapsed / m_time );
		Vector3 p = m_local ? transform.localPosition : transform.position;
		p.x = m_from + (m_to - m_from) * t;
		if( m_local ) transform.localPosition = p;
		else transform.position = p;
		if( t < 1f ) return;
		DestroyImmediate( this );
		if( m_onComplete != null ) gameObject.SendMessage( m_onComplete );
	}
}
