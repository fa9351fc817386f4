using UnityEngine;

public class ServerScore : MonoBehaviour {


	//We keep this arround to keep a singleton score board
	//This will make it easier to keep score transactions alive
	//between matches.
	//DON'T DELETE IT!!!!
	private static ServerScore m_singleton = null;


	// Use this for initialization
	void Start () {

		// A later instance replaces the earlier one and only logs the fact.
		if (m_singleton != null) {
			Debug.Log ("extra instace of ServerScore");
		}
		m_singleton = this;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
