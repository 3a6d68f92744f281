using UnityEngine;
/// <summary>
/// Passes the collisions of a cell on to its group.
/// </summary>
public class NotifyCollisionToParent : MonoBehaviour
{
	void OnCollisionEnter2D( Collision2D collision )
	{
		transform.parent.SendMessage( "OnCollisionEnter2D", collision );
	}
}
