using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


//DO NOT DELETE THIS :(
//DO NOT DELETE THIS :(
//DO NOT DELETE THIS :(
public class ScoreBoard : MonoBehaviour {


	//One row on the score board
	public GameObject ScoreRowPrefab;
	private GameObject m_scoreTable;
	private GameObject m_scoreHeader;
	private List<GameObject> m_scoreRows = new List<GameObject>();
	public KeyCode ToggleScoreKey = KeyCode.Tab;
	private bool m_visible;
	public int ScoreRowHeight = 30;


	//How many players are listed on the board
	public int PlayerCount{
		get 
		{
			return m_scoreRows.Count;
		}

	}

	//All the player scores that will be displayed
	public List<PlayerScore> Scores {get;set;}

    void Awake ()
    {
        // These are looked up by name once; Update and SetVisible use m_scoreTable without a null
        // check, so it must exist.
        m_scoreTable = GameObject.Find ("ScoreTable");
        m_scoreHeader = GameObject.Find ("ScoreHeader");

        if (m_scoreTable == null) {
            Debug.Log ("ScoreTable not found!!!");
        }

        if (m_scoreHeader == null) {
            Debug.Log ("ScoreHeader not found!!!");
        }
    }

    // Use this for initialization
    void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown (ToggleScoreKey)) 
		{
			m_visible = !m_visible;
			m_scoreTable.SetActive(m_visible);
			
			//Refresh the scores in case of a score change
			if(m_visible)
			{
				// This refreshes at once and then every 0.5 seconds while the board is visible.
				InvokeRepeating("refreshScore", 0, 0.5f);
			}
			else
			{
				// This cancels every pending Invoke on this behaviour, not only the refresh.
				CancelInvoke();
			}
		}
	}

	//Lets the caller decide weither the score box is visible.  Does not override refreshing
	public void SetVisible(bool visible)
	{
		// This does not start or stop the periodic refresh.
		m_visible = visible;
		m_scoreTable.SetActive(m_visible);
	}

	public void DeleteRow ( string name )
	{

	}

	public void AddRow ( PlayerScore score )
	{
		//Prefab was void set don't do anything
		if (ScoreRowPrefab == null) 
		{
			Debug.Log ("No prefab given, cannot instantiate!");
			return;
		}

			//All names start here so model it off the header position
			GameObject obj = GameObject.Instantiate (ScoreRowPrefab);
			// The row is counted before the offset, so with height 30 the first row sits at -30
			// and the second at -60 below the header.
			m_scoreRows.Add (obj);

			obj.transform.SetParent (GameObject.Find ("ScoreBG").transform);

			RectTransform rect = obj.GetComponent<RectTransform> ();

			//Put it at the header position
			rect.anchoredPosition = m_scoreHeader.GetComponent<RectTransform> ().anchoredPosition;

			//Move it down to the correct position
			float x = rect.anchoredPosition.x;
			float y = rect.anchoredPosition.y;	
			rect.anchoredPosition = new Vector2 (x, y - (ScoreRowHeight * (PlayerCount )));


			//Set the score data
			obj.GetComponent<ScoreRow> ().SetScore (score);
	}

	//Clears the old players and refreshes the scores from the server
	//This is the quickest way, but may not be the most efficient.  Optimize if more optimized
	private void refreshScore()
	{
		// All rows are rebuilt on every tick instead of being updated in place.
		clearRows ();
		fetchScores ();
	}

	//Destroys all the score rows and clears the list
	private void clearRows()
	{

		if(m_scoreRows.Count > 0)
		{
			foreach(GameObject g in m_scoreRows)
			{
				// Destroy is deferred to the end of the frame.
				GameObject.Destroy(g);
			}
			
			m_scoreRows.Clear ();
		}
	}

	//Fetches the scores from the server and adds them to the table
	private void fetchScores()
	{
        foreach (PlayerScore g in PlayerScore.Scores) {
				AddRow (g);
			}
	}

}
