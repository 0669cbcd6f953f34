/*
 * Calls RequestBanner on the ApplicationManager, then loads Title 0.1 seconds later.
 */
using UnityEngine;

public class Init : MonoBehaviour {

	void Start () {
		Debug.Log ("Init");
		ApplicationManager.instance.RequestBanner ();
		Invoke ("InitEnd", 0.1f);
	}

	void InitEnd () {
		Application.LoadLevel ("Title");
	}
}
