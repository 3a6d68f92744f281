using UnityEngine;
/// <summary>
/// Audio manager: plays sound effects through the AudioSource on its object.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public void PlaySFX( AudioClip clip )
	{
		GetComponent<AudioSource>().PlayOneShot( clip );
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	private static AudioManager _instance = null;
}
