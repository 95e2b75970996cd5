/*
 * Shows a floating "+level" label in the floor shadow colour. It drifts up and away from the
 * camera side while fading, then destroys itself. Movement and fade share the 1.2-second duration.
 */
using UnityEngine;
using TMPro;

public class PlusOne : MonoBehaviour
{

    public TextMeshPro textL;

    // Use this for initialization
    void Start()
    {
        textL.color = GameController.gameCInstance.floorShadowColor;
        textL.text = "+" + GameController.gameCInstance.currentLevel;
        // If the camera is to the right, the label drifts 2 units left, otherwise 2 units right.
        // It always rises 3 units.
        if (Camera.main.transform.position.x > transform.position.x)
        {
			LeanTween.moveLocal(gameObject, new Vector3(transform.localPosition.x - 2f, transform.localPosition.y + 3f, transform.localPosition.z), 1.2f).setEase(LeanTweenType.easeOutQuint).setOnComplete(DestroyMe);
        }
        else
        {
			LeanTween.moveLocal(gameObject, new Vector3(transform.localPosition.x + 2f, transform.localPosition.y + 3f, transform.localPosition.z), 1.2f).setEase(LeanTweenType.easeOutQuint).setOnComplete(DestroyMe);
        }
		// Tweens only alpha to zero, keeping RGB, so the text is invisible when DestroyMe fires.
		LeanTween.value (gameObject, textL.color, new Color (textL.color.r, textL.color.g, textL.color.b, 0), 1.2f).setOnUpdate ((Color val) => {
			textL.color = val;
		});
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }
}
