/*
 * Puts a floating label over its own GameObject: on Start it builds a new object whose Text uses
 * the public text, colour and font, attaches a FollowUi that tracks this object, and parents it
 * under "UI Hud".
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowingText : MonoBehaviour {

	public string Text = "A named Object";

	public Color TextColor = Color.yellow;
	public Font TextFont;
	
	private Text m_text;

	// Use this for initialization
	void Start ()
	{
        GameObject gameObjectContainer = GameObject.Find("UI Hud");

        GameObject textContainer = new GameObject();
        Text myText = textContainer.AddComponent<Text>();

        myText.text = Text;
        myText.color = TextColor;
        myText.font = TextFont;

        FollowUi followUi = textContainer.AddComponent<FollowUi>();
        followUi.Target = gameObject;

        textContainer.transform.SetParent(gameObjectContainer.transform, false);
    }

    // Update is called once per frame
    void Update ()
	{
	
	}
}
