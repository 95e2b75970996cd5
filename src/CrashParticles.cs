using UnityEngine;

public class CrashParticles : MonoBehaviour {
	float movementSpeed;

	// Use this for initialization
	void Start () {
		// Speed is read once, so later obstacleSpeed changes do not apply. The object removes
		// itself after 2 s.
		movementSpeed = GameController.gameCInstance.obstacleSpeed;

		Destroy (this.gameObject, 2f);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (0f, 0f, Time.deltaTime * movementSpeed);
	}
}
