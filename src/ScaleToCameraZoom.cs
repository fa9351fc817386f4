/*
 * Keeps an object's scale in step with the main camera's orthographic size. The Start ratio is
 * held: size 5 over scale 1 gives 5, so zooming out to size 10 scales the object to 2.
 */
using UnityEngine;

public class ScaleToCameraZoom : MonoBehaviour
{

	Camera camera;

	float m_backgroundScaleRatio;

	
	public float backgroundScale {
		get {
			return transform.localScale.x;
		}
		set {
			Vector3 newScale = transform.localScale;
			newScale.x = value;
			newScale.y = value;
			transform.localScale = newScale;
		}
	}

	// Use this for initialization
	void Start ()
	{
		if (camera == null) {
			camera = Camera.main;
		}
		m_backgroundScaleRatio = camera.orthographicSize / backgroundScale;
	}

	// Update is called once per frame
	void Update ()
	{
		backgroundScale = camera.orthographicSize / m_backgroundScaleRatio;
	}
}
