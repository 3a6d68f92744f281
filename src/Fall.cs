using UnityEngine;
/// <summary>
/// The falling character.
/// </summary>
public class Fall : MonoBehaviour
{
	public static Fall Instance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// Set once the player has moved the character in this session.
	/// </summary>
	public bool DidMoveInSession { get; set; }
	
	void Awake()
	{
		_instance = this;
	}
	
	private static Fall _instance = null;
}
