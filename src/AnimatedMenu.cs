/*
 * Slides a menu in from the left and out to the right with iTween, moving the local x from -1000
 * to 0 and from 0 to 1000 over half a second, which runs even while the time scale is zero. When a
 * slide ends, iTween calls MenuEnterComplete or MenuExitComplete by name, and the exit method
 * deactivates the object.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Animated menu.
/// </summary>
public class AnimatedMenu : MonoBehaviour
{
	//======================
	// PUBLIC
	//======================
	
	public virtual void Show()
	{
		transform.localPosition = new Vector3( -1000f, 0f, 0f ); //Transform functions must be called on Main thread, do not put transform calls in threads!
			
		gameObject.SetActive( true );
		
		// Stopping first keeps an unfinished Hide slide from completing later and deactivating the
		// menu that was just shown.
		iTween.Stop( gameObject );
		
		Hashtable ht = new Hashtable();
		ht.Add( "x", 0 );
		ht.Add( "time", 0.5f );
		ht.Add( "islocal", true );
		ht.Add( "oncomplete", "MenuEnterComplete" );
		ht.Add( "ignoretimescale", true );
			
		iTween.MoveTo( gameObject, ht );
	}
	
	//----------------------
	
	public virtual void Hide()
	{
		iTween.Stop( gameObject );
		
		Hashtable ht = new Hashtable();
		ht.Add( "x", 1000 );
		ht.Add( "time", 0.5f );
		ht.Add( "islocal", true );
		ht.Add( "oncomplete", "MenuExitComplete" );
		ht.Add( "ignoretimescale", true );
		
		iTween.MoveTo( gameObject, ht );
	}
	
	//======================
	// PROTECTED
	//======================

	protected virtual void MenuEnterComplete()
	{
	}
	
	//----------------------
	
	protected virtual void MenuExitComplete()
	{
		gameObject.SetActive( false );
	}
}
