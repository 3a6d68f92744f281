// The start: does Unity's part. It builds the scene that the scripts expect, as Unity would load
// it, sets Globals.s_levelID from its argument and runs the player loop at 60 frames a second,
// printing what the scripts raise. Each line of standard input names a key that goes down for one
// frame; the program ends when its input ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Program
{
	private const float FRAME_TIME = 1f / 60f;

	public static void Main( string[] args )
	{
		if( args.Length > 0 ) Globals.s_levelID = int.Parse( args[0] );

		FetchLevelDataRealtime.onLevelDataLoadingComplete += success =>
		{
			Console.WriteLine( "onLevelDataLoadingComplete(" + success + ")" );
			if( success ) Print( GameObject.Find( "World" ).transform, "" );
		};
		HardwareKeyManager.onKeyPressed += key => Console.WriteLine( "onKeyPressed(" + key + ")" );

		BuildScene();

		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		Thread reader = new Thread( () =>
		{
			string line;
			while( (line = Console.ReadLine()) != null ) lines.Enqueue( line );
		} );
		reader.IsBackground = true;
		reader.Start();

		while( reader.IsAlive || !lines.IsEmpty )
		{
			string line;
			KeyCode key;
			lines.TryDequeue( out line );
			Player.Frame( FRAME_TIME, Enum.TryParse( line, true, out key ) ? new[] { key } : new KeyCode[0] );
			Thread.Sleep( (int) (FRAME_TIME * 1000f) );
		}
	}

	// The scene: every object is filled in while inactive, then all wake, as a loaded scene does.
	public static void BuildScene()
	{
		List<GameObject> scene = new List<GameObject>();
		Func<string, GameObject> add = name =>
		{
			GameObject go = new GameObject( name );
			go.SetActive( false );
			scene.Add( go );
			return go;
		};

		add( "DataLoader" ).AddComponent<DataLoader>();
		add( "LocalizationManager" ).AddComponent<LocalizationManager>();
		add( "LevelManager" ).AddComponent<LevelManager>();
		add( "SurvivalLogic" ).AddComponent<SurvivalLogic>();

		GameObject audio = add( "AudioManager" );
		audio.AddComponent<AudioManager>();
		audio.AddComponent<AudioSource>();

		GameObject ui = add( "UIManager" );
		GameObject pleaseWait = new GameObject( "PleaseWait" );
		pleaseWait.SetActive( false );
		pleaseWait.transform.parent = ui.transform;
		Player.SetField( ui.AddComponent<UIManager>(), "m_menuPages", new[] { pleaseWait.AddComponent<AnimatedMenu>() } );

		add( "HardwareKeyManager" ).AddComponent<HardwareKeyManager>().Keys.Add( KeyCode.Escape );

		Player.SetField( add( "IAPManager" ).AddComponent<IAPManager>(), "m_purchasedSFX", new AudioClip { name = "Purchased" } );

		FetchLevelDataRealtime loader = add( "LevelLoader" ).AddComponent<FetchLevelDataRealtime>();
		loader.staticBlock = Player.Prefab( "StaticBlock" );
		loader.dynamicBlock = Player.Prefab( "DynamicBlock" );
		loader.dynamicBlock.AddComponent<SpriteRenderer>();
		loader.fall = Player.Prefab( "Fall" );
		loader.fall.AddComponent<Fall>();
		loader.heart = Player.Prefab( "Heart" );
		loader.exit = Player.Prefab( "Exit" );
		loader.spikes = Player.Prefab( "Spikes" );
		loader.enemy = Player.Prefab( "Enemy" );
		loader.enemy.AddComponent<EnemySpawner>();
		GameObject enemyBody = Player.Prefab( "EnemyBody" );
		enemyBody.AddComponent<Enemy>();
		enemyBody.transform.parent = loader.enemy.transform;
		loader.costume = Player.Prefab( "Costume" );
		loader.costume.AddComponent<SpriteRenderer>();
		loader.costume.AddComponent<DecorativeObject>().m_sprites.Add( new DecorativeObject.SpriteEntry { name = "hat", sprite = new Sprite { name = "hat" }, positionUI = new Vector2( 0f, 0.5f ) } );
		loader.m_dynamicBlockColor = new Color( 0.2f, 0.6f, 1f );
		loader.m_invertedBlockColor = new Color( 1f, 0.4f, 0.3f );

		foreach( GameObject go in scene ) go.SetActive( true );
	}

	private static void Print( Transform t, string indent )
	{
		Console.WriteLine( indent + t.gameObject.name + " " + t.position );
		for( int i = 0; i < t.childCount; i++ ) Print( t.GetChild( i ), indent + "  " );
	}
}
