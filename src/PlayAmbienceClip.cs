/*
 * Starts AmbienceClip at this object through AudioManager with 0.85 spatial blend, looping by
 * default, and can parent the spawned source here so it follows.
 */
using UnityEngine;

public class PlayAmbienceClip : MonoBehaviour {
    public AudioClip AmbienceClip;
    public bool Loop = true;
    public bool AttachToGameObject = false;
	
	// Update is called once per frame
	void Update () {
	    
	}

    void Start() {
        AudioSource audioSource =   AudioManager.PlayClipAtPoint(AmbienceClip, transform.position, 0.85f, Loop);

        if (AttachToGameObject) {
            audioSource.gameObject.transform.parent = this.transform;   
        }
    }
}
