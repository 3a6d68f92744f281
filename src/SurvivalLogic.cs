using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Survival logic: holds the cells of the loaded level that are left empty.
/// </summary>
public class SurvivalLogic : MonoBehaviour
{
	public static SurvivalLogic Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public List<Vector3> m_emptyBlocks = new List<Vector3>();
	
	void Awake()
	{
		_instance = this;
	}
	
	private static SurvivalLogic _instance = null;
}
