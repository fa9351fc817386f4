/*
 * Shows transient lines below a UI Text's original text, rebuilt each frame. Instances register in
 * a static list at Start and leave it on destroy, so Find can look one up by GameObject name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DynamicStringContainer : MonoBehaviour {

    string m_baseString;
	// Use this for initialization
	void Start () {
        // The text set on the component becomes the fixed header every refresh starts from.
        m_baseString = GetComponent<Text>().text;
        m_instanceList.Add(this);
	}

    void OnDestroy() {
        m_instanceList.Remove(this);
    }

    private static List<DynamicStringContainer> m_instanceList = new List<DynamicStringContainer>();

    public static List<DynamicStringContainer> InstanceList
    {
        get { return DynamicStringContainer.m_instanceList; }
    }

    public static DynamicStringContainer Dummy
    {
        get { return null; }
    }
	
	// Update is called once per frame
	void Update () {
        refreshText();
	}

    Queue<string> m_strings = new Queue<string>();

    /// <summary>
    /// The text is rebuilt from the header every frame, so a queued line shows for one frame only
    /// and must be re-added to stay. For example, header "Stats" plus AddParameter("fps", 60) gives
    /// "Stats\nfps: 60\n".
    /// </summary>
    private void refreshText()
    {
        string lines = string.Empty;

        while (m_strings.Count > 0)
        {
            lines = lines + m_strings.Dequeue() + "\n";
        }

        GetComponent<Text>().text = (m_baseString + "\n" + lines);
    }

    public void AddString(string str)
    {
        m_strings.Enqueue(str);
    }

    public void AddParameter(string name, int value)
    {
        AddString(name + ": " + value.ToString());
    }

    public void AddParameter(string name, float value)
    {
        AddString(name + ": " + value.ToString());
    }

    /// <summary>
    /// Returns null through Dummy when no started instance has that name.
    /// </summary>
    public static DynamicStringContainer Find(string name)
    {
        foreach (DynamicStringContainer uiConsole in InstanceList)
        {
            if (uiConsole.name == name)
            {
                return uiConsole;
            }
        }
        return DynamicStringContainer.Dummy;
    }
}
