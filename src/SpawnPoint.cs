using System;
using BraroTor;
using BraroTor.Networking;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registers its position as a spawn point for networked players
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    private static List<Vector2> m_spawnPoints = new List<Vector2> ();

    public static Vector2 RandomSpawnPoint
    {
        get {
            // Range(int, int) excludes its upper bound; with no spawn points this indexing throws.
            Vector2 spawnPoint = m_spawnPoints [UnityEngine.Random.Range (0, m_spawnPoints.Count)];
            Debug.Log ("Spawn Point chosen: " + spawnPoint + " (Total " + m_spawnPoints.Count + ")");
            return spawnPoint;
        }
    }
    void Start ()
    {
        m_spawnPoints.Add (this.transform.position);
    }

    void OnDestroy ()
    {
        m_spawnPoints.Remove (this.transform.position);
    }

    // Update is called once per frame
    void Update ()
    {

    }
}
