using UnityEngine;

public class PlayClipOnDestroyed : PlayClip {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Clips play on separate objects, so they outlast this destroyed one.
    /// </summary>
    void OnDestroy() {
        Play();
        Destroy(this);
    }
}
