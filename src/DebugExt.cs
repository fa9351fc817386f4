/*
 * Draws a debug cross whose arms reach size units on each side, so the default of 10 gives a cross
 * 20 units wide.
 */
using UnityEngine;

public class DebugExt  {
	public static void DrawCross (Vector3 position, float size=10) {
		Debug.DrawLine(position+ Vector3.right*size*-1, position+ Vector3.right*size);
		Debug.DrawLine(position+ Vector3.up*size*-1, position+ Vector3.up*size);
	}
}
