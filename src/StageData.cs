/*
 * Holds one stage event: a time, an event id and a sub id.
 */
using UnityEngine;

public class StageData{
				
	public int EventTime
	{
		get;
		set;
	}

	public int EventID
	{
		get;
		set;
	}

	public int EventSubID1
	{
		get;
		set;
	}
}
