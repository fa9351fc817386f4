/*
 * A player HUD indicator that draws the line of fire. Each LateUpdate it aims an AdjustRotation
 * component at a screen point 50 world units against the target's up axis. It also slides the
 * rect's pivot with the local vertical input, so the line shifts when the player thrusts or
 * reverses.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineOfFireIndicator : PlayerHudIndicator
{
	AdjustRotation m_adjRot;
	
	public float PivotLength {
		get {
			//this is a janky way of doing calculations, but it's not very critical.
			float length = 4;
			float lengthCancel = 2;
			float lengthOffset = -5;
			
			float outlength = lengthCancel;
			// With input ignored the result is 2 - 5 = -3. Axis 1 gives -4 - 5 = -9, axis 0 gives
			// -5, and axis -1 gives 2 - 5 = -3.
			if (!LocalInput.IgnoreInput) {
				float movAxis = Input.GetAxis ("Vertical");
				if (movAxis > 0) {
					outlength = -movAxis * length;
				} else
					outlength = -movAxis * lengthCancel;
				
			}
			return outlength + lengthOffset;
		}
	}
	
	protected override void Start ()
	{
		base.Start ();
		m_adjRot = GetComponent<AdjustRotation> ();
	}
	
	protected override void LateUpdate ()
	{
		base.LateUpdate ();
		if (Target != null) {
			m_adjRot.TargetPoint = Camera.main.WorldToScreenPoint (Target.transform.position + (Target.transform.up * -50));
			RectTransform rt = ((RectTransform)gameObject.transform);
			rt.pivot = new Vector2 (rt.pivot.x, PivotLength);
		}
	}
	
	public static LineOfFireIndicator SpawnLineOfFireIndicator (GameObject target)
	{
		LineOfFireIndicator lofIndicator = (LineOfFireIndicator)GameObject.Instantiate((GameObject) 
		                                                           Resources.Load ("Prefabs/Hud/LofIndicator")).GetComponent<EntityIndicator> ();
		lofIndicator.transform.SetParent (GameObject.Find ("UI").transform, false);
		lofIndicator.Target = target;
		return lofIndicator;
	}
}
