/*
 * Sets only a transform's world x and keeps its world y and z.
 */
using UnityEngine;

public static class TransformExtensions {
	
	public static void SetWorldX(this Transform transform, float x) {
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}
}
