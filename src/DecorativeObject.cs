using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A costume: its sprites by name, and where it sits in the game and in the UI.
/// </summary>
public class DecorativeObject : MonoBehaviour
{
	[System.Serializable]
	public class SpriteEntry
	{
		public string name;
		public Sprite sprite;
		public Vector2 positionUI;
	}
	
	public string m_name;
	public List<SpriteEntry> m_sprites = new List<SpriteEntry>();
	public Vector2 m_localPosition;
	public Vector2 m_localPositionUI;
}
