/*
 * Pushes the object forward along its local z axis every frame and destroys it two seconds after
 * it starts.
 */
using UnityEngine;

public class Move : MonoBehaviour {

	public float movementSpeed;
	
	void Start () {
		Destroy (gameObject, 2f);
	}
    
	void Update () {
		// Scaled by deltaTime, so the speed is 60 × movementSpeed units per second, whatever the
		// frame rate.
		transform.Translate (0f, 0f, 60f * movementSpeed * Time.deltaTime);
	}
}
