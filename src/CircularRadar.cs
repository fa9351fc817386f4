/*
 * Places radar indicators on a screen-space circle around the local player, each pointing toward
 * its target.
 */
using UnityEngine;
using BraroTor.Networking;

public class CircularRadar : Radar {

	[Tooltip("size of radar in percentage of screen height")]
	[Range(0.0f, 1.0f)]
	public float RadarSize= 0.9f;
	
	public int RadarSizePixels {
		get {
			// For example, a screen 1080 pixels tall with a RadarSize of 0.9 gives 540 * 0.9 = 486
			// pixels.
			return (int) ((Screen.height/2f)*RadarSize);
		}
	}
	
	protected override Vector2 getPositionOnRadar (RadarIndicator radarObj) {
		Vector2 targetPosInScreen= (Vector2) Camera.main.WorldToScreenPoint(radarObj.Target.transform.position);
		Vector2 playerPosInScreen= (Vector2) Camera.main.WorldToScreenPoint(PlayerSync.MyPlayer.transform.position);
		// Normalizing puts every indicator exactly on the circle whatever the target's distance. A
		// target at the player's own screen point gives a zero vector, so its indicator sits on
		// the player.
		targetPosInScreen= playerPosInScreen+ (targetPosInScreen- playerPosInScreen).normalized * RadarSizePixels;
		return targetPosInScreen;
	}
}
