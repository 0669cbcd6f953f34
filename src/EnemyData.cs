/*
 * Holds one enemy row, which Capture fills from CSV with its loaded prefab.
 */
using UnityEngine;

public class EnemyData
{

	public string PrefabName
	{
		get;
		set;
	}
	
	public string Name
	{
		get;
		set;
	}

	public string Caption
	{
		get;
		set;
	}

	public GameObject Prefab
	{
		get;
		set;
	}
}
