/*
 * A bar that floats over a world target through FollowUi and shows a fraction by scaling its child
 * image named Foreground; a Background child is also found by name. SpawnResourceBar creates it
 * from the HullBar prefab under "UI".
 */
using UnityEngine;
using UnityEngine.UI;
using BraroTor;
using BraroTor.Networking;

public class ResourceBar : FollowUi ,IResourceBar
{
	Image foreground;
	Image background;

	protected override void Start ()
	{
		base.Start ();
		//find my child "Foreground" that should have an image renderer
		foreach (Image image in this.gameObject.GetComponentsInChildren<Image>()) {
			if (image.gameObject.name == "Foreground") {
				foreground = image;
			} else if (image.gameObject.name == "Background") {
				background = image;
			}
		}
	}

	protected override void LateUpdate ()
	{
		base.LateUpdate ();
	}

	public void SetBar (float value)
	{
		if (foreground != null) {
			Vector3 newScale = foreground.rectTransform.localScale;
			// A value of 0.5 halves the foreground's width about its pivot; without a Foreground
			// child nothing changes.
			newScale.x = value;
			foreground.rectTransform.localScale = newScale;
		}
	}

	public static ResourceBar SpawnResourceBar (GameObject target)
	{
		ResourceBar resourceBar = GameObject.Instantiate((GameObject) Resources.Load ("Prefabs/Hud/HullBar")).GetComponent<ResourceBar> ();
		resourceBar.transform.SetParent (GameObject.Find("UI").transform, false);
		resourceBar.Target = target;
		return resourceBar;
	}
}
