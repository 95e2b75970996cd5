using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, every enable wipes all PlayerPrefs, in the editor as well.
/// </summary>
[ExecuteInEditMode]
public class ClearPlayerPrefs : MonoBehaviour {
	void OnEnable () {
		PlayerPrefs.DeleteAll ();
		Debug.Log ("PlayerPrefs Deleted!!!!");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
