/*
 * Runs level downloads end to end against a local server and checks the World the loader builds
 * from them. Load sets the level number, then builds a scene or clones the loader, and pumps
 * frames until the static completion callback reports. The tests then walk World's children in a
 * fixed order and check grid positions, masses, colours, components, spawner and costume data, the
 * quote, and the saved Level_1 entry. A second load and a missing level cover replacement,
 * optional attributes and failure.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

/// <summary>
/// The level server stand-in, started on a free loopback port and reached through the proxy
/// setting, serving the sample level as 1 and the sample without its enemy speed and costume as 2.
/// </summary>
public sealed class LevelServerFixture : IDisposable
{
	private readonly WebApplication m_server;

	public LevelServerFixture()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		string sample = File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "levels", "1.xml" ) );
		File.WriteAllText( Path.Combine( folder, "1.xml" ), sample );
		File.WriteAllText( Path.Combine( folder, "2.xml" ), sample.Replace( " speed=\"1.5\"", "" ).Replace( "<costume name=\"hat\" pos=\"0.1,0.3\">8,7</costume>", "" ) );

		// Port 0 makes the system choose a free port, which is read back from LocalEndpoint. The
		// probe is stopped at once so LevelServer can bind to that port.
		TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
		probe.Start();
		int port = ((IPEndPoint) probe.LocalEndpoint).Port;
		probe.Stop();

		m_server = LevelServer.Start( folder, port );
		HttpClient.DefaultProxy = new WebProxy( "http://127.0.0.1:" + port );
	}

	public void Dispose()
	{
		// Wait blocks until the server has shut down.
		m_server.DisposeAsync().AsTask().Wait();
	}
}

public class LevelLoadingTests : SceneTest, IClassFixture<LevelServerFixture>
{
	// Sets the level, wakes a loader (the scene's, or a copy of it) and waits for its result.
	private static bool? Load( int levelID, bool newScene = true )
	{
		bool? result = null;
		// The callback is static, so it is set before the loader wakes and cleared after the wait.
		// This keeps later loads from writing into this local.
		FetchLevelDataRealtime.onLevelDataLoadingComplete = success => result = success;
		Globals.s_levelID = levelID;
		if( newScene ) Program.BuildScene();
		else UnityEngine.Object.Instantiate( GameObject.Find( "LevelLoader" ) );
		// At most 500 rounds of one frame plus 10 ms, about five seconds, because the download
		// completes outside the frame loop. If the callback never fires, the method returns null.
		for( int i = 0; i < 500 && result == null; i++ )
		{
			Frames( 1 );
			Thread.Sleep( 10 );
		}
		FetchLevelDataRealtime.onLevelDataLoadingComplete = null;
		return result;
	}

	private static Vector3 Cell( int x, int y )
	{
		// Maps a grid cell to a world position, with cells 0.42 apart from (-3.36, -2.52). For
		// example, cell (14, 1) gives (2.52, -2.10).
		return new Vector3( -3.36f + x * 0.42f, -2.52f + y * 0.42f, 0f );
	}

	private static void AssertAt( Vector3 expected, Transform t )
	{
		// Compares to three decimal places, because these positions are float sums.
		Assert.Equal( expected.x, t.position.x, 3 );
		Assert.Equal( expected.y, t.position.y, 3 );
	}

	[Fact]
	public void LoadsTheSampleLevel()
	{
		Assert.True( Load( 1 ) );

		Transform world = GameObject.Find( "World" ).transform;
		// The expected order of World's children; every GetChild index below depends on it.
		string[] names = { "Static", "DynamicBlockGroup", "DynamicBlockGroup", "InvertedBlockGroup", "GlueBlockGroup", "EnemyGroup", "Hearts", "Exit(Clone)", "Costume(Clone)", "Spikes", "Fall(Clone)" };
		Assert.Equal( names.Length, world.childCount );
		for( int i = 0; i < names.Length; i++ ) Assert.Equal( names[i], world.GetChild( i ).gameObject.name );

		AssertAt( Cell( 0, 0 ), world.GetChild( 0 ).GetChild( 0 ) );
		AssertAt( Vector3.zero, world.GetChild( 10 ) );
		Assert.Same( Fall.Instance, world.GetChild( 10 ).GetComponent<Fall>() );

		// Mass is the cell count; each simple group is a shade darker, inverted groups start again.
		Color blue = new Color( 0.2f, 0.6f, 1f );
		Transform first = world.GetChild( 1 ), second = world.GetChild( 2 ), inverted = world.GetChild( 3 ), glue = world.GetChild( 4 );
		Assert.Equal( 4f, first.gameObject.rigidbody2D.mass );
		Assert.Equal( 2f, second.gameObject.rigidbody2D.mass );
		Assert.True( first.GetComponent<SimpleBlock>().m_useSnapping );
		Assert.Equal( "DynamicBlock", first.gameObject.tag );
		Assert.Equal( blue.g, first.GetChild( 0 ).GetComponent<SpriteRenderer>().color.g, 4 );
		// The second group's green is the first group's green times 1 - 0.587 * 0.2, which is 0.6
		// * 0.8826 = 0.52956.
		Assert.Equal( blue.g * (1f - 0.587f * 0.2f), second.GetChild( 0 ).GetComponent<SpriteRenderer>().color.g, 4 );
		Assert.Equal( 0.4f, inverted.GetChild( 0 ).GetComponent<SpriteRenderer>().color.g, 4 );
		Assert.NotNull( inverted.GetComponent<InvertedBlock>() );
		Assert.NotNull( glue.GetComponent<GlueBlock>() );
		Assert.NotNull( glue.GetChild( 0 ).GetComponent<NotifyCollisionToParent>() );
		Assert.Equal( 0f, glue.GetChild( 0 ).GetComponent<SpriteRenderer>().color.b );

		Transform enemy = world.GetChild( 5 ).GetChild( 1 );
		AssertAt( Cell( 14, 1 ), enemy );
		Assert.Equal( 2.5f, enemy.GetComponent<EnemySpawner>().m_respawnTime );
		Assert.Equal( Cell( 14, 1 ).x, enemy.GetComponent<EnemySpawner>().m_spawnPosition.x, 3 );
		Assert.Equal( 1.5f, enemy.GetChild( 0 ).GetComponent<Enemy>().m_speed );

		Assert.Equal( 90f, world.GetChild( 7 ).rotation.eulerAngles.z );
		Assert.Equal( 180f, world.GetChild( 9 ).GetChild( 1 ).rotation.eulerAngles.z );

		DecorativeObject costume = world.GetChild( 8 ).GetComponent<DecorativeObject>();
		AssertAt( Cell( 8, 7 ), costume.transform );
		Assert.Equal( "hat", costume.m_name );
		Assert.Equal( "hat", costume.GetComponent<SpriteRenderer>().sprite.name );
		Assert.Equal( 0.3f, costume.m_localPosition.y );
		Assert.Equal( 0.5f, costume.m_localPositionUI.y );

		Assert.Equal( 2, SurvivalLogic.Instance.m_emptyBlocks.Count );
		Assert.Equal( Cell( 11, 0 ).x, SurvivalLogic.Instance.m_emptyBlocks[1].x, 3 );

		Assert.Equal( "A good hat keeps the rain off and the thoughts in.", LevelManager.Instance.m_quote );
		Assert.Equal( "Hatmakers' saying", LevelManager.Instance.m_quoteSource );
		// Cell (2, 1) and cell (14, 1) in Vector3's two-decimal ToString form. Together the two
		// strings must appear twice in the log.
		Assert.Equal( 2, Logged( "(-2.52, -2.10, 0.00)" ) + Logged( "(2.52, -2.10, 0.00)" ) );

		// Level_1 lasts into the next run.
		Player.Reset();
		Program.BuildScene();
		// Setting another key in the new run must leave the Level_1 line from the first run in
		// GameData.txt.
		DataLoader.Instance.SetBool( "Other", true );
		Assert.Contains( "Level_1=20261201", File.ReadAllLines( DataLoader.DataPath + "/GameData.txt" ) );
	}

	[Fact]
	public void SecondLoadReplacesTheWorldAndSpeedAndCostumeAreOptional()
	{
		Assert.True( Load( 1 ) );
		GameObject oldWorld = GameObject.Find( "World" );

		// The loader is cloned into the same scene instead of being rebuilt, so the replacement of
		// the first World is what gets tested.
		Assert.True( Load( 2, false ) );
		// Uses == rather than Assert.Null so that the engine Object's own equality decides whether
		// the old World is gone.
		Assert.True( oldWorld == null );
		Transform world = GameObject.Find( "World" ).transform;
		Assert.Equal( 1f, world.GetChild( 5 ).GetChild( 0 ).GetChild( 0 ).GetComponent<Enemy>().m_speed );
		// One child fewer than level 1, because level 2 has no costume.
		Assert.Equal( 10, world.childCount );
		Assert.Equal( "", LevelManager.Instance.m_quote );
	}

	[Fact]
	public void FailedDownloadRaisesFalse()
	{
		// The fixture writes no 7.xml, so the download fails. The callback must still report
		// false, and no World may be built.
		Assert.False( Load( 7 ) );
		Assert.Null( GameObject.Find( "World" ) );
	}
}
