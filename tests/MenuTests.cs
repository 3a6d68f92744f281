/*
 * Drives menu scripts one 1/60 s frame at a time and checks their positions and active state. A
 * small AnimatedMenu subclass records when its slide-in finishes. Credits gets its text transform
 * through Player.SetField. HardwareKeyManager is checked for raising a listed key once and for
 * keeping a single instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Overrides MenuEnterComplete only to record that the slide-in finished.
	/// </summary>
	private class Page : AnimatedMenu
	{
		public bool m_entered;

		protected override void MenuEnterComplete()
		{
			m_entered = true;
		}
	}

	[Fact]
	public void PageSlidesInAndOut()
	{
		Page page = new GameObject( "Page" ).AddComponent<Page>();
		page.gameObject.SetActive( false );

		page.Show();
		Assert.True( page.gameObject.activeSelf );
		Assert.Equal( -1000f, page.transform.localPosition.x );
		Frames( 15 );
		// After 15 frames the page is about halfway from -1000 to 0. After 31 frames in all it
		// rests at 0.
		Assert.InRange( page.transform.localPosition.x, -520f, -480f );
		Frames( 16 );
		Assert.Equal( 0f, page.transform.localPosition.x );
		Assert.True( page.m_entered );

		page.Hide();
		Frames( 31 );
		Assert.Equal( 1000f, page.transform.localPosition.x );
		Assert.False( page.gameObject.activeSelf );

		// A Show during a Hide stops the Hide.
		page.Show();
		Frames( 31 );
		page.Hide();
		// The Hide is cut off after 10 frames. If it were not stopped, it would finish and
		// deactivate the page during the next 40 frames.
		Frames( 10 );
		page.Show();
		Frames( 40 );
		Assert.True( page.gameObject.activeSelf );
		Assert.Equal( 0f, page.transform.localPosition.x );
	}

	[Fact]
	public void CreditsScrollAndLoop()
	{
		Credits credits = new GameObject( "Credits" ).AddComponent<Credits>();
		Transform text = new GameObject( "Text" ).transform;
		text.parent = credits.transform;
		Player.SetField( credits, "m_text", text );

		credits.Show();
		Assert.Equal( -350f, text.localPosition.y );
		Frames( 60 );
		// In 60 frames the text has moved 80 units up from its start at -350.
		Assert.Equal( -270f, text.localPosition.y, 2 );

		// Just below 2700, so the next frame's step passes the end and wraps the text to -450
		// rather than the -350 start.
		text.localPosition = new Vector3( 0f, 2699f, 0f );
		Frames( 1 );
		Assert.Equal( -450f, text.localPosition.y );

		credits.Hide();
		Frames( 1 );
		Assert.False( credits.gameObject.activeSelf );
		Assert.Equal( -450f, text.localPosition.y );
	}

	[Fact]
	public void ListedKeysAreRaisedOnceAndOneManagerStays()
	{
		List<KeyCode> pressed = new List<KeyCode>();
		HardwareKeyManager.OnKeyPress handler = key => pressed.Add( key );
		HardwareKeyManager.onKeyPressed += handler;
		Program.BuildScene();

		// Escape is reported on its one pressed frame; Space is not reported.
		Frames( 1, KeyCode.Escape );
		Frames( 1 );
		Frames( 1, KeyCode.Space );
		HardwareKeyManager.onKeyPressed -= handler;
		Assert.Equal( new[] { KeyCode.Escape }, pressed );

		GameObject second = new GameObject( "Second" );
		second.AddComponent<HardwareKeyManager>();
		Frames( 1 );
		// The added second manager is gone a frame later, while the scene's first one remains as
		// Instance.
		Assert.True( second == null );
		Assert.NotNull( HardwareKeyManager.Instance );
	}
}
