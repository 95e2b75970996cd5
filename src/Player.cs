/*
 * Links the player ball to the GameController singleton and reports its trigger collisions there.
 * Awake registers the ball and Start passes the child, shadow, particles and rotation script. Each
 * trigger is sorted by the other collider's tag and turned into one GameController call.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public GameObject playerGO;
	public GameObject playerGOChild;
	public GameObject playerGOShadow;
	public GameObject[] particles;
	public Rotate rotateScript;

    private void Awake()
    {
		// Set in Awake so playerBall is assigned before any Start method runs.
		GameController.gameCInstance.playerBall = playerGO;
    }

    void Start () 
	{
		GameController.gameCInstance.SetUpPlayer (playerGO, playerGOChild, playerGOShadow, particles, rotateScript);
	}

	void Update () {
		
	}

    private void OnTriggerEnter(Collider other)
    {
		// The tags are checked in order, and only the first match acts. Colliders with other tags
		// are ignored.
		if (other.transform.tag == "Obstacle")
		{
			GameController.gameCInstance.HitObstacle();
		}
		else if (other.transform.tag == "Finish")
		{
			GameController.gameCInstance.HitFinish();
		}
		else if (other.transform.tag == "Collectible")
		{
            GameController.gameCInstance.PowerLevelUp();
            // RemoveCollectible gets the transform before Destroy, while the object is still
            // valid.
            GameController.gameCInstance.RemoveCollectible(other.transform);
            Destroy(other.gameObject);
		}
		else if (other.transform.tag == "Gem")
		{
			GameController.gameCInstance.GemCollected (other.transform);
		}
	}
}
