using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows short messages on the HUD. Place it on a Text object in the HUD; the last one to wake
/// shows the messages.
/// </summary>
[RequireComponent(typeof(Text))]
public class HeadsUp : MonoBehaviour
{
    private static HeadsUp m_instance;

    private Text m_text;
    private string m_message = string.Empty;
    private float m_timeLeft = 0;
    private bool m_countdown = false;
    private bool m_important = false;

    void Awake()
    {
        m_instance = this;
        m_text = GetComponent<Text>();
    }

    void Update()
    {
        if (m_timeLeft > 0)
        {
            m_timeLeft -= Time.deltaTime;
            if (m_timeLeft <= 0)
            {
                m_text.text = string.Empty;
                m_important = false;
            }
            else if (m_countdown)
            {
                m_text.text = m_message + (int)System.Math.Ceiling(m_timeLeft);
            }
        }
    }

    /// <summary>
    /// Shows text for the given milliseconds. With countdown, text is a prefix followed by the
    /// whole seconds left, e.g. "Respawning in 3". An important message is not replaced by an
    /// unimportant one until its time runs out.
    /// </summary>
    public static void Now(string text, int milliseconds, bool countdown, bool important)
    {
        if (m_instance.m_important && !important)
            return;

        m_instance.m_message = text;
        m_instance.m_timeLeft = milliseconds / 1000f;
        m_instance.m_countdown = countdown;
        m_instance.m_important = important;
        m_instance.m_text.text = countdown ? text + (int)System.Math.Ceiling(m_instance.m_timeLeft) : text;
    }
}
