/*
 * Sets up the scene. Awake reapplies the saved audio levels. Start subscribes the respawn-timer
 * handler and replaces a stored GamePass with its hash. It then starts networking as a client of
 * the stored Host, or as a server when no Host is stored.
 */
using BraroTor;
using BraroTor.Networking;
using UnityEngine;

public class Bootloader : MonoBehaviour {

    void Awake() {
        AudioManager.Refresh();
    }

    // Use this for initialization
    void Start() {
        PlayerSync.OnPlayerRespawnTimerEvent += OnPlayerRespawnTimer;

        if (AppValues.GetValue("GamePass") != string.Empty) {
            AppValues.SetValue("GamePass", Password.Hash(AppValues.GetValue("GamePass")), false);
        }

        if (AppValues.GetValue("Host") != string.Empty) {
            NetworkGameObject.InitAllClient(AppValues.GetValue("Host"));
        } else {
            NetworkGameObject.InitAllServer();
        }
    }

    public static void OnPlayerRespawnTimer(float time) {
        Debug.Log("OnPlayerRespawnTimer + " + time);
        HeadsUp.Now("Respawning in ", (int)time * 100, true, true);
    }
}
