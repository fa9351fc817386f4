using UnityEngine;

public class PlayClipOnStart : PlayClip {
    // Use this for initialization
    void Start() {
        // Plays once, at the position this object has when it starts.
        Play();
    }

    // Update is called once per frame
    void Update() {

    }
}
