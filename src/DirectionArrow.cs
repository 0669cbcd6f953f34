/*
 * Hides its own GameObject when SetStop is called; Start and Update do nothing.
 */
using UnityEngine;

public class DirectionArrow : MonoBehaviour
{
	// スタート関数
	void Start ()
	{
	}

	// アップデート関数
	void Update ()
	{
	}

	// 停止
	public void SetStop ()
	{
		gameObject.SetActive (false);
	}

}
