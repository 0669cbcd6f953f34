/*
 * Removes its own game object, with its children, when DestroyMe is called.
 */
using UnityEngine;

public class EffectAnimeEndDel : MonoBehaviour{

	public void DestroyMe() {
		Destroy(this.gameObject);
	}
}
