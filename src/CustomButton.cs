/*
 * Action invokes a UnityEvent, which Awake creates empty if none was assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomButton : MonoBehaviour {
	public UnityEvent myUnityEvent;

	void Awake() {
		if (myUnityEvent == null) {
			myUnityEvent = new UnityEvent ();
		}
	}

	//Public Function
	public void Action() {
		myUnityEvent.Invoke ();
	}
}
