// Stand-in for the Unity engine, which is not on these machines and which no registry serves: the
// object model that the scripts call, with the scene's life cycle (Awake, OnEnable, OnDisable,
// Update, coroutines, deferred Destroy). Positions only translate: a parent's rotation and scale
// are not applied to its children. Only the members that the project calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;

		public string name { get; set; }

		// A destroyed object compares equal to null, as the engine's does.
		public static bool operator ==( Object a, Object b )
		{
			bool aNull = a is null || a.m_destroyed;
			bool bNull = b is null || b.m_destroyed;
			return (aNull || bNull) ? aNull == bNull : ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !(a == b);
		}

		public static implicit operator bool( Object o )
		{
			return o != null;
		}

		public static Object Instantiate( Object original )
		{
			// Only a GameObject can be cloned in this stub: passing a component throws
			// InvalidCastException, whereas Unity clones the component's whole object and returns
			// the copied component.
			GameObject clone = ((GameObject) original).CloneTree( original.name + "(Clone)" );
			clone.EnterScene();
			return clone;
		}

		// Deferred to the end of the frame.
		public static void Destroy( Object obj )
		{
			Player.s_destroyQueue.Add( obj );
		}

		public static void DestroyImmediate( Object obj )
		{
			obj.DestroyNow();
		}

		// One scene: nothing to keep across loads.
		public static void DontDestroyOnLoad( Object obj )
		{
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_scene = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_inScene;
		private bool m_active = true;

		public GameObject( string name ) : this( name, true )
		{
		}

		internal GameObject( string name, bool inScene )
		{
			this.name = name;
			transform = new Transform();
			transform.m_gameObject = this;
			m_inScene = inScene;
			if( inScene ) s_scene.Add( this );
		}

		public Transform transform { get; }

		public string tag { get; set; }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public static GameObject Find( string name )
		{
			return s_scene.Find( go => go.name == name && go.activeInHierarchy );
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T) AddComponent( new T() );
		}

		public T GetComponent<T>() where T : class
		{
			foreach( Component c in m_components ) if( c is T ) return c as T;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			return m_components.FindAll( c => c is T ).ConvertAll( c => c as T ).ToArray();
		}

		public void SetActive( bool value )
		{
			bool wasActive = activeInHierarchy;
			m_active = true;
			if( m_inScene && wasActive != (value && activeInHierarchy) ) Propagate( value );
			m_active = value;
		}

		public void SendMessage( string methodName, object value = null )
		{
			// A method that no component has is skipped silently here, while Unity's SendMessage
			// by default logs an error when nothing receives it.
			foreach( Component c in m_components.ToArray() ) c.Call( methodName, value );
		}

		internal Component AddComponent( Component c )
		{
			c.m_gameObject = this;
			m_components.Add( c );
			if( m_inScene && activeInHierarchy ) c.Wake();
			return c;
		}

		// Awake (once) and OnEnable, or OnDisable, down the active part of the tree.
		private void Propagate( bool enable )
		{
			foreach( Component c in m_components.ToArray() )
			{
				if( enable ) c.Wake();
				else if( c.m_awoken ) c.Call( "OnDisable" );
			}
			foreach( Transform child in transform.m_children.ToArray() )
			{
				if( child.gameObject.m_active ) child.gameObject.Propagate( enable );
			}
		}

		internal GameObject CloneTree( string cloneName )
		{
			GameObject clone = new GameObject( cloneName, false );
			clone.tag = tag;
			clone.m_active = m_active;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.rotation = transform.rotation;
			foreach( Component c in m_components ) clone.AddComponent( c.Copy() );
			foreach( Transform child in transform.m_children )
			{
				child.gameObject.CloneTree( child.gameObject.name ).transform.SetParent( clone.transform, false );
			}
			return clone;
		}

		internal void EnterScene()
		{
			foreach( GameObject go in Tree() )
			{
				go.m_inScene = true;
				s_scene.Add( go );
			}
			if( activeInHierarchy ) Propagate( true );
		}

		internal override void DestroyNow()
		{
			if( m_destroyed ) return;
			if( m_inScene && activeInHierarchy ) Propagate( false );
			foreach( GameObject go in Tree() )
			{
				go.m_destroyed = true;
				foreach( Component c in go.m_components ) c.m_destroyed = true;
				s_scene.Remove( go );
			}
			transform.SetParent( null, false );
		}

		private List<GameObject> Tree()
		{
			List<GameObject> tree = new List<GameObject> { this };
			foreach( Transform child in transform.m_children ) tree.AddRange( child.gameObject.Tree() );
			return tree;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public T GetComponent<T>() where T : class
		{
			return m_gameObject.GetComponent<T>();
		}

		public void SendMessage( string methodName, object value = null )
		{
			m_gameObject.SendMessage( methodName, value );
		}

		internal void Wake()
		{
			if( !m_awoken )
			{
				m_awoken = true;
				Call( "Awake" );
			}
			Call( "OnEnable" );
		}

		// Calls the named method, public or not, as the engine does; an exception is logged.
		internal void Call( string method, object value = null )
		{
			MethodInfo m = Find( GetType(), method );
			if( m == null ) return;
			try
			{
				m.Invoke( this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null );
			}
			catch( Exception e )
			{
				Debug.Log( e );
			}
		}

		// The player loop asks for Update on every component each frame: the look-up is kept.
		private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		private static MethodInfo Find( Type type, string method )
		{
			MethodInfo found;
			if( s_methods.TryGetValue( (type, method), out found ) ) return found;
			for( Type t = type; t != typeof( Component ) && found == null; t = t.BaseType )
			{
				found = Array.Find( t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ), m => m.Name == method && m.GetParameters().Length <= 1 );
			}
			return s_methods[(type, method)] = found;
		}

		// A copy with every field of the component's own classes.
		internal Component Copy()
		{
			Component copy = (Component) Activator.CreateInstance( GetType(), true );
			for( Type t = GetType(); t != typeof( Component ); t = t.BaseType )
			{
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					// Each field is copied by reference, and private unserialized fields are
					// copied too. Unity copies only serialized fields and gives the clone its own
					// lists, but here a List such as DecorativeObject.m_sprites is shared by the
					// original and the clone.
					f.SetValue( copy, f.GetValue( this ) );
				}
			}
			return copy;
		}

		internal override void DestroyNow()
		{
			if( m_destroyed ) return;
			if( m_awoken && gameObject.activeInHierarchy ) Call( "OnDisable" );
			m_gameObject.m_components.Remove( this );
			m_destroyed = true;
		}
	}

	public class MonoBehaviour : Component
	{
		// Runs the coroutine up to its first yield at once; the player loop steps the rest.
		public void StartCoroutine( IEnumerator routine )
		{
			Player.StartCoroutine( this, routine );
		}
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;

		public Vector3 localPosition { get; set; }

		public Quaternion rotation { get; set; }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent( value, true ); }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild( int index )
		{
			return m_children[index];
		}

		public void SetParent( Transform newParent, bool worldPositionStays )
		{
			Vector3 world = position;
			if( !(m_parent is null) ) m_parent.m_children.Remove( this );
			m_parent = newParent;
			if( !(newParent is null) ) newParent.m_children.Add( this );
			if( worldPositionStays ) position = world;
		}
	}
}
