/*
 * Spins the object by rotationV3 degrees per second on each axis.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public Vector3 rotationV3;

	void Start () {
		
	}
	
	void Update () {
		transform.Rotate (rotationV3 * Time.deltaTime);
	}
}
