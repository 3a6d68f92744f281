/*
 * Awake loads every KEY=integer line of GameData.txt into one dictionary and publishes the object
 * as Instance. SetInt and SetBool change an entry and rewrite the whole file at once. GetBool
 * reads from memory only, so a read before Awake sees no saved values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
/// <summary>
/// Keeps the game's values in GameData.txt in the persistent data folder, so they last across
/// runs.
/// </summary>
public class DataLoader : MonoBehaviour
{
	//======================
	// PUBLIC
	//======================
	
	public static DataLoader Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public static string DataPath
	{
		get
		{
			return Application.persistentDataPath;
		}
	}
	
	public void SetInt( string key, int value )
	{
		m_values[key] = value;
		
		File.WriteAllLines( DataPath + "/GameData.txt", m_values.Select( v => v.Key + "=" + v.Value ) );
	}
	
	//----------------------
	
	public bool GetBool( string key, bool defaultValue )
	{
		int value;
		
		// Any stored number other than 0 reads as true, so 1 and 5 are both true; a key never set
		// gives defaultValue.
		return m_values.TryGetValue( key, out value ) ? value != 0 : defaultValue;
	}
	
	//----------------------
	
	public void SetBool( string key, bool value )
	{
		SetInt( key, value ? 1 : 0 );
	}
	
	//======================
	// EVENTS->UNITY
	//======================
	
	void Awake()
	{
		_instance = this;
		
		if( File.Exists( DataPath + "/GameData.txt" ) )
		{
			foreach( string line in File.ReadAllLines( DataPath + "/GameData.txt" ) )
			{
				string[] pair = line.Split( '=' );
				
				m_values[pair[0]] = int.Parse( pair[1] );
			}
		}
	}
	
	//======================
	// VARIABLES
	//======================
	
	private Dictionary<string, int> m_values = new Dictionary<string, int>();
	
	private static DataLoader _instance = null;
}
