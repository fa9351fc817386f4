using UnityEngine;
using BraroTor.Networking;

/// <summary>
/// This is shared across the entire servers class!!!
/// </summary>
public class ServerGame : MonoBehaviour
{
    private NetworkGame m_server;

    public NetworkGame Game
    {
        get 
        {
            return m_server;
        }
        set 
        {
            m_server = value;
        }
    }

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {

    }

	public void SetIP()
	{
		// This needs an object named "UI" with a MainMenu component, and Game must already be set.
		GameObject.Find("UI").GetComponent<MainMenu>().ServerAddress = Game.GameAddress;
        GameObject.Find ("UI").GetComponent<MainMenu> ().SetGame (Game);
        Debug.Log ("GameAddress set to " + Game.GameAddress);
	}
}
