using UnityEngine;

public class AutoRotate : MonoBehaviour {
    /// <summary>
    /// Rotation speed in Angles per second
    /// </summary>
    [Tooltip("Rotation speed in Angles per second")]
	public float Speed = 1.0f;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Uses real time, so time scale is ignored. Speed 90 after 5 s gives 450 % 360 = 90
        // degrees.
        float rot = Time.realtimeSinceStartup * Speed % 360;
	    Quaternion dir = Quaternion.AngleAxis(rot, Vector3.forward);
	    transform.rotation = dir;
	}
}
