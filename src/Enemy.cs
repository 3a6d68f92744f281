using UnityEngine;
/// <summary>
/// An enemy and its speed.
/// </summary>
public class Enemy : MonoBehaviour
{
	public float m_speed = 1f;
}
