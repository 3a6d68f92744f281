// Stand-in for the Unity engine's host side: the player loop, and what its scene loader does
// (prefabs that are not in the scene, serialized fields set, private ones too). The start and the
// tests call it; the project's scripts don't.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> s_coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		// One frame: Update on active behaviours, then coroutines, then deferred destruction. The
		// keys go down on this frame.
		public static void Frame( float deltaTime, params KeyCode[] keys )
		{
			Time.deltaTime = deltaTime;
			Input.s_keysDown = keys;
			foreach( GameObject go in GameObject.s_scene.ToArray() )
			{
				if( !go || !go.activeInHierarchy ) continue;
				foreach( Component c in go.m_components.ToArray() )
				{
					if( c ) c.Call( "Update" );
				}
			}
			foreach( KeyValuePair<MonoBehaviour, IEnumerator> co in s_coroutines.ToArray() )
			{
				WWW www = co.Value.Current as WWW;
				if( !co.Key || !co.Key.gameObject.activeInHierarchy || ((www == null || www.isDone) && !Step( co.Value )) )
				{
					s_coroutines.Remove( co );
				}
			}
			Input.s_keysDown = new KeyCode[0];
			foreach( Object o in s_destroyQueue.ToArray() ) o.DestroyNow();
			s_destroyQueue.Clear();
		}

		// A fresh start: the scene, coroutines and the active social platform are gone.
		public static void Reset()
		{
			foreach( GameObject go in GameObject.s_scene.ToArray() ) go.DestroyNow();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			Social.Active = null;
		}

		// A prefab: an object that is not in the scene until it is instantiated.
		public static GameObject Prefab( string name )
		{
			return new GameObject( name, false );
		}

		// Sets a serialized field, private ones too, as the scene loader does.
		public static void SetField( Object target, string field, object value )
		{
			for( Type t = target.GetType(); t != null; t = t.BaseType )
			{
				FieldInfo f = t.GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				if( f != null )
				{
					f.SetValue( target, value );
					return;
				}
			}
			throw new MissingFieldException( target.GetType().Name, field );
		}

		// Runs the answer on the next frame, as a service does that answers later.
		public static void Later( Action answer )
		{
			new GameObject( "Answer" ).AddComponent<LaterAnswer>().m_answer = answer;
		}

		private class LaterAnswer : MonoBehaviour
		{
			internal Action m_answer;

			private void Update()
			{
				Destroy( gameObject );
				m_answer();
			}
		}

		internal static void StartCoroutine( MonoBehaviour owner, IEnumerator routine )
		{
			if( Step( routine ) ) s_coroutines.Add( new KeyValuePair<MonoBehaviour, IEnumerator>( owner, routine ) );
		}

		private static bool Step( IEnumerator routine )
		{
			try
			{
				return routine.MoveNext();
			}
			catch( Exception e )
			{
				Debug.Log( e );
				return false;
			}
		}
	}
}
