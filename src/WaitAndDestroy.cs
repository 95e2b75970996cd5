/*
 * Destroys its game object after waitTime seconds, counted from Start, using a coroutine.
 */
using UnityEngine;
using System.Collections;

public class WaitAndDestroy : MonoBehaviour {

	public float waitTime;

	void Start () {
		StartCoroutine (WaitDestroy ());
	}

	IEnumerator WaitDestroy()
	{
		yield return new WaitForSeconds (waitTime);
		Destroy (this.gameObject);
	}
}
