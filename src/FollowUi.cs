/*
 * Keeps a HUD element over a world object. Each LateUpdate projects the target's position through
 * the main camera into screen space and moves the RectTransform there. On Start the element
 * reparents itself under the object named "UI Hud", and it destroys itself once its target is
 * gone.
 */
using UnityEngine;

[RequireComponent (typeof (RectTransform))]
public class FollowUi : MonoBehaviour
{
	private GameObject m_targetObject = null;
	public bool RelativePosition;
	public float OffsetY = 10f;

	public GameObject Target {
		get {
			return m_targetObject;
		}
		set {
			m_targetObject = value;
		}
	}
	
	public bool OutOfScreen
	{
		get 
		{
			if (Target != null) 
			{
				Vector2 outScreenPosition = Camera.main.WorldToScreenPoint(Target.transform.position);
				// Off screen means outside the 0 to width by 0 to height pixel rectangle; with no
				// target the answer is false.
				if( outScreenPosition.x > Screen.width ||
				    outScreenPosition.y > Screen.height ||
				    outScreenPosition.x < 0 ||
				    outScreenPosition.y < 0)
				{
					return true;
				}
			}
			return false;
		}
	}

	protected virtual void Awake ()
	{
	}
	
	// Use this for initialization
	protected virtual void Start ()
	{
        transform.SetParent(GameObject.Find("UI Hud").transform, false);
	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{
		// Unity's overloaded null check is also true once the target has been destroyed, so both
		// cases end the element.
		if (Target == null) {
			Destroy (gameObject);
		}
	}
	
	protected virtual void FixedUpdate ()
	{

	}
	
	protected virtual void LateUpdate ()
	{
		if (Target != null) {
			setFromWorldPosition (m_targetObject.transform.position);
		}
		
	}
	
	protected virtual void OnDestroy ()
	{

	}

	protected void setFromWorldPosition (Vector3 position)
	{
		RectTransform rt = gameObject.transform as RectTransform;
		// When RelativePosition is false, the point is lifted OffsetY world units along the
		// camera's up axis, so the default places it 10 units above the target.
		Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint (Camera.main, position + (RelativePosition? Vector3.zero: Camera.main.transform.up*OffsetY));
		rt.position = screenPosition;
	}
	
	protected void setFromScreenPosition (Vector2 position)
	{
		RectTransform rt = gameObject.transform as RectTransform;
		rt.position = position;
	}

}
