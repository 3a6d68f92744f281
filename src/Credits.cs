/*
 * Scrolls a credits text upward at m_scrollingSpeed units per second while active, starting at y
 * -350 on Show and wrapping back to y -450 once past 2700.
 */
using UnityEngine;
/// <summary>
/// Credits.
/// </summary>
public class Credits : MonoBehaviour 
{
	[SerializeField]
	private Transform m_text = null;
	
	public float m_scrollingSpeed = 80f;
	
	public void Show()
	{
		gameObject.SetActive( true );
		
		m_text.localPosition = new Vector3( 0f, -350f, 0f );
	}
	
	public void Hide()
	{
		gameObject.SetActive( false );
	}
	
	private void Update()
	{
		m_text.localPosition += Vector3.up * m_scrollingSpeed * Time.deltaTime;
		
		if( m_text.localPosition.y > 2700f )
		{
			m_text.localPosition = new Vector3( 0f, -450f, 0f );
		}
	}
}
