using UnityEngine;

// used to check media access just in time
public class MainMenuBootloader : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // refreshes the audiomanager, e.g. in case the user checked a media access request
        AudioManager.Refresh();
	}
	
	void Start () {
	
	}

    void Update()
    {
    }
}
