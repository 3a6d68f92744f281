/*
 * Camera component exposing a Fade method whose body is empty.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour 
{
	public void Fade()
	{

	}
}
