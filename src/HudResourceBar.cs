/*
 * A resource bar fixed in the player status panel: it records its starting width as full size, and
 * SetBar resizes it horizontally as a fraction of that width.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (RectTransform))]
class HudResourceBar : MonoBehaviour, IResourceBar
{
	
	private float m_maxSize = 200;
	
	void Start ()
	{
		m_maxSize = (transform as RectTransform).rect.width;
	}
	
	void Update ()
	{
	
	}

	/// <summary>
	/// The value is a fraction of full width, so 0.5 on a 200-pixel bar gives 100 pixels.
	/// </summary>
	public void SetBar (float value)
	{

		(transform as RectTransform).SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, value * m_maxSize);
	}
	

	public static IResourceBar SpawnHudResourceBar ()
	{
		HudResourceBar resourceBar = GameObject.Instantiate((GameObject) Resources.Load ("Prefabs/Hud/HudResourceBar")).GetComponent<HudResourceBar> ();
		resourceBar.transform.SetParent (GameObject.Find ("PlayerStatusPanel").transform, false);
		return resourceBar;
	}

	

}
