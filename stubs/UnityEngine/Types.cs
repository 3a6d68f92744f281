// Stand-in for the Unity engine's value types, components, assets and services that the project
// calls. Quaternion keeps the Euler angles it is made from. Audio is a device: AudioSource writes
// what it would play to the log. WWW does a real HTTP GET through .NET's HttpClient, which takes
// the http_proxy setting.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return string.Format( "({0:F2}, {1:F2})", x, y );
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3( 0f, 0f, 0f ); } }

		public static Vector3 up { get { return new Vector3( 0f, 1f, 0f ); } }

		public static Vector3 operator +( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static Vector3 operator -( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		}

		public static Vector3 operator *( Vector3 a, float d )
		{
			return new Vector3( a.x * d, a.y * d, a.z * d );
		}

		public override string ToString()
		{
			return string.Format( "({0:F2}, {1:F2}, {2:F2})", x, y, z );
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		/// <summary>
		/// Unity keeps a rotation and reads eulerAngles back in 0 to 360 degrees, but this field
		/// returns the arguments as given, so Euler(0, 0, -90) here reads back as z -90.
		/// </summary>
		public static Quaternion Euler( float x, float y, float z )
		{
			return new Quaternion { eulerAngles = new Vector3( x, y, z ) };
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1f )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1f;
		public float drag;
		public bool fixedAngle;
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color( 1f, 1f, 1f );
		public Sprite sprite;
	}

	public class AudioSource : Component
	{
		public void PlayOneShot( AudioClip clip )
		{
			Debug.Log( "AudioSource.PlayOneShot(" + clip.name + ")" );
		}
	}

	public class Collision2D
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class SerializeField : Attribute
	{
	}

	public enum KeyCode
	{
		None, Backspace, Return, Escape, Space, Menu
	}

	public enum RuntimePlatform
	{
		LinuxPlayer, Android, IPhonePlayer
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		internal static KeyCode[] s_keysDown = new KeyCode[0];

		// True on the frame that the host presses the key.
		public static bool GetKeyDown( KeyCode key )
		{
			return Array.IndexOf( s_keysDown, key ) >= 0;
		}
	}

	public static class Application
	{
		private static string s_persistentDataPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "unity3d" );

		// The host may set both, as a device would have them.
		public static RuntimePlatform platform { get; set; }

		/// <summary>
		/// Unity's persistentDataPath has no setter; here the host can set it, and every read
		/// creates the folder before returning its full path.
		/// </summary>
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory( s_persistentDataPath ).FullName; }
			set { s_persistentDataPath = value; }
		}
	}

	public static class Resources
	{
		// Text assets from the Resources folder beside the build output.
		public static Object Load( string path, Type systemTypeInstance )
		{
			// The type argument is ignored: the first file named path plus any extension comes
			// back as a TextAsset, where Unity returns only an asset of the requested type, or
			// null.
			foreach( string file in Directory.GetFiles( Path.Combine( AppContext.BaseDirectory, "Resources" ), path + ".*" ) )
			{
				return new TextAsset { name = path, text = File.ReadAllText( file ) };
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			Console.WriteLine( message );
		}
	}

	public class WWW
	{
		private readonly Task m_request;

		public WWW( string url )
		{
			m_request = Get( url );
		}

		public bool isDone { get { return m_request.IsCompleted; } }

		public string error { get; private set; }

		public string text { get; private set; }

		private async Task Get( string url )
		{
			try
			{
				using( HttpClient client = new HttpClient() )
				using( HttpResponseMessage response = await client.GetAsync( url ) )
				{
					text = await response.Content.ReadAsStringAsync();
					if( !response.IsSuccessStatusCode ) error = (int) response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch( Exception e )
			{
				error = e.Message;
			}
		}
	}
}
