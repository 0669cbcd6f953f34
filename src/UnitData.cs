/*
 * Holds one unit row; Capture parses it from CSV, and Edit shows its name, price, colour and
 * caption.
 */
using UnityEngine;

public class UnitData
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
	
	public int Price
	{
		get;
		set;
	}
	
	public Color MenuColor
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
