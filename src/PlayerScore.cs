/*
 * Keeps a static registry of read-only score views keyed by network object id. Entries come from
 * network discovery events or direct Add calls, and leave through destroy events, Remove or Clear.
 * Init must run before discovery events can reach the registry, and a flag makes it subscribe only
 * once. Each instance just forwards its properties to the wrapped NetworkScore.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BraroTor.Networking;

public class PlayerScore
{

    private NetworkScore m_score;

    public PlayerScore (NetworkScore nScore)
    {
        m_score = nScore;
    }

    #region static management
    private static Dictionary<int,PlayerScore> m_scores = new Dictionary<int, PlayerScore> ();

    private static bool m_init = false;

    public static void Init ()
    {
        if (!m_init ) {
            m_init = true;
            NetworkObject.OnTypeDiscoveredEvent += OnNetworkScoreDiscovered;
            NetworkObject.OnDestroyedEvent += OnNetworkScoreDestroyed;
        }
    }

    public static void OnNetworkScoreDiscovered(NetworkObject nObject, SyncThatIsType type) {
        if (type == SyncThatIsType.Score) {
            // A second discovery of the same id keeps the existing entry instead of throwing on a
            // duplicate key.
            if( !m_scores.ContainsKey (nObject.ObjectId) )
            {
                m_scores.Add (nObject.ObjectId, new PlayerScore ( new NetworkScore( nObject.ObjectId ) ) );
            }
        }
    }

    public static void Add (NetworkScore score) {
        if( !m_scores.ContainsKey (score.ObjectId) )
        {
            m_scores.Add (score.ObjectId, new PlayerScore ( score ) );
        }
    }

    public static void Remove ( NetworkScore score )
    {
        // Dictionary.Remove returns false when the id is absent, so removing an unknown score does
        // nothing.
        m_scores.Remove (score.ObjectId);
    }

    public static void OnNetworkScoreDestroyed(NetworkObject nObject) {
        if (nObject.ThatIsType == SyncThatIsType.Score) {
            if( m_scores.ContainsKey (nObject.ObjectId) )
            {
                m_scores.Remove (nObject.ObjectId);
            }
        }
    }

    public static PlayerScore[] Scores {
        get {
            // Builds a new array on each call, so later changes to the registry don't affect it.
            return m_scores.Values.ToArray ();
        }
    }

    public static void Clear () {
        m_scores.Clear ();
    }
    #endregion


    public string Name
    {
        get { return m_score.PlayerName; }
    }

    public Color32 Color
    {
        get { return m_score.Color; }
    }

    public int Kills
    {
        get { return m_score.Kills; }
    }

    public int Deaths
    {
        get { return m_score.Deaths; }
    }

    public int Assists
    {
        get { return m_score.Assists; }
    }

    public int Score
    {
        get { return m_score.Score; }
    }
}
