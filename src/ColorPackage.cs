/*
 * Holds a set of floor, shadow, obstacle and camera colours.
 */
using UnityEngine;

public class ColorPackage : MonoBehaviour {
	public Color floorColor, floorShadowColor;
	public Color obstacleColor;
	public Color camColor, camColor_Top;
}
