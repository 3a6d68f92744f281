using UnityEngine;
/// <summary>
/// A group of block cells: whether it keeps to the gravity direction and snaps to the grid.
/// </summary>
public class SimpleBlock : MonoBehaviour
{
	public bool m_freezeToGravityDirection;
	public bool m_useSnapping;
}
