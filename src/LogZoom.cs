/*
 * Smooth mouse-wheel zoom for an orthographic camera on a logarithmic scale. ZoomLevel is
 * zoomFactor times the base-ZoomBase log of orthographicSize. With factor 2 and base 5, level 2
 * gives size 5 and level 4 gives size 25, so equal level steps scale the size by equal ratios.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class LogZoom : MonoBehaviour {

    public float zoomStep = 5.0f;
    public float defaultZoomLevel = 1.0f;
    public float zoomSmoothing = 1.0f;
    public float minZoomLevel = 1.0f;
    public float maxZoomLevel = 10.0f;
    public float zoomFactor = 2.0f;
    public float ZoomBase = 5;

    private float ZoomGoal;

    
    public float ZoomLevel {
        get {
            return  zoomFactor * Mathf.Log(m_camera.orthographicSize, ZoomBase);
        }
        set {
            m_camera.orthographicSize = Mathf.Pow(ZoomBase, value/zoomFactor);
        }
    }

    Camera m_camera;

    // Use this for initialization
	void Start () {
        m_camera = GetComponent<Camera>();
        ZoomLevel = defaultZoomLevel;
	    ZoomGoal = defaultZoomLevel;
	}
	
	// Update is called once per frame
	void Update () {
	    handleZoom();	

	}

    void handleZoom() {
        //PC
        var zoom = Input.GetAxis("Mouse ScrollWheel")*zoomStep;

        // A level outside the limits sends the goal back to the default. Otherwise, scrolling up
        // lowers the goal, which zooms in, within the limits.
        if (ZoomLevel > maxZoomLevel || ZoomLevel < minZoomLevel) {
            ZoomGoal = defaultZoomLevel;
        }
        else {
            ZoomGoal = Mathf.Max(Mathf.Min(ZoomGoal - zoom, maxZoomLevel), minZoomLevel);   
        }
        
        // Each frame closes deltaTime/zoomSmoothing of the remaining gap, an exponential ease;
        // zoomSmoothing must be non-zero.
        this.ZoomLevel += (ZoomGoal - ZoomLevel) * Time.deltaTime*(1f/zoomSmoothing);
    }
}
