/*
 * Holds one item's names, caption and PriceRate, which Edit shows as "×" rate.
 */
using UnityEngine;

public class ItemData {
		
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
	
	public float PriceRate
	{
		get;
		set;
	}
	
	public string Caption
	{
		get;
		set;
	}
}
