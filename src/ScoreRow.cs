using UnityEngine;
using UnityEngine.UI;

//DO NOT DELETE THIS :(
//DO NOT DELETE THIS :(
//DO NOT DELETE THIS :(
public class ScoreRow : MonoBehaviour {

	public Text NameText;
	public Text ScoreText;
	public Text AssistText;
	public Text KillsText;
	public Text DeathsText;
		

	// Use this for initialization
	void Awake () 
	{

		//This finds some dum names and so we can set the scores and shit
		Text[] texts = GetComponentsInChildren<Text> ();
		foreach (Text t in texts) 
		{
			// Children are matched by exact object name; if one is missing, its field stays unset
			// and SetScore would fail on it.
			if (t.gameObject.name == "Name") 
			{
				NameText = t;
			}
			if(t.gameObject.name == "Score")
			{
				ScoreText = t;
			}
			if(t.gameObject.name == "Kills")
			{
				KillsText = t;
			}
			if(t.gameObject.name == "Assists")
			{
				AssistText = t;
			}
			if(t.gameObject.name == "Deaths")
			{
				DeathsText = t;
			}
		}
	}

	public void SetScore ( PlayerScore score )
	{
			NameText.text = score.Name;
			// Every column uses the player's color.
			NameText.color = score.Color;

			ScoreText.text = score.Score.ToString();
			ScoreText.color = score.Color;

			AssistText.text = score.Assists.ToString();
			AssistText.color = score.Color;

			KillsText.text = score.Kills.ToString();
			KillsText.color = score.Color;

			DeathsText.text = score.Deaths.ToString();
			DeathsText.color = score.Color;

	}
}
