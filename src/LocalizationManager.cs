using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Localization manager: texts by key, from the Localization resource (KEY=text lines).
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	public static LocalizationManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// A key with no text is returned as it is.
	/// </summary>
	public string GetLocalizedText( string key )
	{
		string text;
		
		return m_texts.TryGetValue( key, out text ) ? text : key;
	}
	
	void Awake()
	{
		_instance = this;
		
		TextAsset textAsset = Resources.Load( "Localization", typeof(TextAsset) ) as TextAsset;
		
		foreach( string line in textAsset.text.Split( '\n' ) )
		{
			int separator = line.IndexOf( '=' );
			
			if( separator > 0 )
			{
				m_texts[line.Substring( 0, separator ).Trim()] = line.Substring( separator + 1 ).Trim();
			}
		}
	}
	
	private Dictionary<string, string> m_texts = new Dictionary<string, string>();
	
	private static LocalizationManager _instance = null;
}
