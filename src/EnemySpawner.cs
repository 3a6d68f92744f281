using UnityEngine;
/// <summary>
/// An enemy's spawn point: where it spawns and its respawn time.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
	public float m_respawnTime;
	public Vector3 m_spawnPosition;
}
