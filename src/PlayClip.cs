/*
 * Base for components that play sounds at their position through AudioManager. Play plays one
 * random clip when RandomizeClip is set; otherwise it starts every clip at once. An empty array
 * plays nothing.
 */
using UnityEngine;

public abstract class PlayClip : MonoBehaviour {
    public AudioClip[] AudioClips;
    public bool RandomizeClip = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Play() {
        if (AudioClips.Length > 0) {
            if (RandomizeClip) {
                int index = Random.Range(0, AudioClips.Length);
                AudioManager.PlayClipAtPoint(AudioClips[index], transform.position, 0.85f, false);

            } else {
                foreach (AudioClip clip in AudioClips) {
                    AudioManager.PlayClipAtPoint(clip, transform.position, 0.85f, false);
                }
            }
        }
    }
}
