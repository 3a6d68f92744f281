using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts on a fresh engine with a new data folder, and reads what the scripts log.
/// </summary>
public abstract class SceneTest : IDisposable
{
	private readonly TextWriter m_console = Console.Out;
	private readonly StringWriter m_log = new StringWriter();

	protected SceneTest()
	{
		Player.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Console.SetOut( m_log );
	}

	protected static void Frames( int count, params KeyCode[] keys )
	{
		for( int i = 0; i < count; i++ ) Player.Frame( 1f / 60f, keys );
	}

	// How often the text holds the part.
	protected static int Count( string text, string part )
	{
		return text.Split( part ).Length - 1;
	}

	// How often the log holds the text.
	protected int Logged( string text )
	{
		return Count( m_log.ToString(), text );
	}

	public virtual void Dispose()
	{
		Console.SetOut( m_console );
		Player.Reset();
	}
}
