/*
 * Shows a heads-up message through HeadsUp.Now when the local player's object enters or leaves
 * this trigger.
 */
using UnityEngine;
using BraroTor.Networking;

public class AtmosphereTriggers : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    void OnTriggerEnter2D(Collider2D other)
    {
        PlayerObject pObject = other.GetComponentInParent<PlayerObject>();
        // Comparing with PlayerSync.MyPlayer keeps the message to this client's own player; other
        // players and colliders with no PlayerObject above them are ignored.
        if(pObject != null && PlayerSync.MyPlayer == pObject)
        {
            HeadsUp.Now("Entering Atmosphere", 2000, false, false);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        PlayerObject pObject = other.GetComponentInParent<PlayerObject>();
        if (pObject != null && PlayerSync.MyPlayer == pObject)
        {
            HeadsUp.Now("Exiting Atmosphere", 2000, false, false);
        }
    }
}
