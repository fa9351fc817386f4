/*
 * Loads the credits text from a file when one exists, then moves the text upward each frame. The
 * object deactivates itself once the text passes an exit height, and re-enabling it puts the text
 * back at OriginalY.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the credits text upwards and hides itself once the text has left the screen
/// </summary>
public class ScrollingCredits : MonoBehaviour
{
    public Text CreditsText;

    public float OriginalY;
    public string CreditsFile = "credits";

    public float ScrollSpeed = 1;
    public float ExitYPositionMultiplier = 1.2f;

    public float ExitPosition
    {
        get 
        {
            // The exit height scales with the text's own height, e.g. a 500-unit-tall text with
            // multiplier 1.2 exits above y = 600.
            return CreditsText.rectTransform.sizeDelta.y * ExitYPositionMultiplier;
        }
    }

    public float YPosition
    {
        get {
            return CreditsText.rectTransform.position.y;
        }
        set {
            Vector2 newPos = CreditsText.rectTransform.position;
            newPos.y = value;
            CreditsText.rectTransform.position = newPos;
        }
    }

    private void Awake ()
    {
        // If the file is missing, the text already on the component stays.
        if (File.Exists (CreditsFile)) {
            CreditsText.text = File.ReadAllText (CreditsFile);
        }
    }
   

    // Update is called once per frame
    void Update ()
    {
        YPosition += ScrollSpeed * Time.deltaTime;

        if (YPosition > ExitPosition) {
            Debug.Log ("Score Needs exit " + YPosition + " > " + ExitPosition);
            gameObject.SetActive (false);
        }
    }

    void OnEnable ()
    {
        YPosition = OriginalY;
    }
}
