using UnityEngine;
/// <summary>
/// UI manager: shows and hides the menu pages.
/// </summary>
public class UIManager : MonoBehaviour
{
	//======================
	// PUBLIC ENUMS
	//======================
	
	public enum MenuPageType
	{
		PleaseWait = 0
	}
	
	//======================
	// PUBLIC
	//======================
	
	public static UIManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public void ShowMenuPage( MenuPageType type, bool show )
	{
		if( show )
		{
			m_menuPages[(int) type].Show();
		}
		else
		{
			m_menuPages[(int) type].Hide();
		}
	}
	
	//----------------------
	
	/// <summary>
	/// Told when the platform has shown its banner for a completed achievement.
	/// </summary>
	public void AchievementUIShown()
	{
		Debug.Log( "UIManager::AchievementUIShown()" );
	}
	
	//======================
	// EVENTS->UNITY
	//======================
	
	void Awake()
	{
		_instance = this;
	}
	
	//======================
	// SERIALIZED VARIABLES
	//======================
	
	/// <summary>
	/// One page for each MenuPageType, in its order.
	/// </summary>
	[SerializeField]
	private AnimatedMenu[] m_menuPages = null;
	
	//======================
	// VARIABLES
	//======================
	
	private static UIManager _instance = null;
}
