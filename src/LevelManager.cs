using UnityEngine;
/// <summary>
/// Level manager: holds the quote of the loaded level.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static LevelManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public string m_quote;
	public string m_quoteSource;
	
	void Awake()
	{
		_instance = this;
	}
	
	private static LevelManager _instance = null;
}
