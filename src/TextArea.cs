/*
 * Base class for a scrolling text log. It appends messages, keeps only the last LineLimit lines,
 * grows the text rect as content builds up, and moves the scrollbar after any frame in which text
 * was added.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextArea : MonoBehaviour {
	public InputField TextInput;
	
	public Text TextField;
	public Scrollbar ScrollBar;
	bool m_textAdded;
	
	public int LineLimit= 20;
	
	string m_size= "13";
	string m_color= "black";
	
	public string Size {
		get {
			return m_size;
		}
		set {
			m_size= value;
		}
	}
	
	public string Color {
		get {
			return m_color;
		}
		set {
			m_color= value;
		}
	}
	
	public bool TextAdded {
		get {
			return m_textAdded;
		}
	}
	
	protected virtual void Start () {
	
	}
	
	protected virtual void Update () {
		
	}
	
	protected virtual void LateUpdate () {
		if (TextAdded) {
			// The scrollbar moves only in a frame where text was added, and the flag is reset
			// every frame.
			ScrollBar.value= 0;
		}
		m_textAdded= false;
	}
	
	public void SendGameMessage (string msg, int size, string color) {
		SendGameMessage(new GameText(msg, size, color));
	}

	public virtual void SendGameMessage (GameText newText) {
		if (TextField!= null) {
			TextField.text+= "\n"+newText.Message;
			TextField.text= CutString(TextField.text, LineLimit);
			m_textAdded= true;
			ResizeTextCanvas(TextField);
		}
	}
	
	public static string CutString (string txt, int lineCount) {
		string[] lines= txt.Split('\n');
		if (lines.Length> lineCount) {
			string newString= string.Empty;
			// For example, 25 lines with a limit of 20 keeps indexes 5 to 24 and drops blank ones.
			// Each kept line is prefixed with "\n", so the result starts with a newline.
			for (int i=lines.Length-lineCount;i<lines.Length;i++) {
				if (lines[i].Trim()!=string.Empty)
					newString+= "\n"+lines[i];
			}
			return newString;
		}
		return txt;
	}
	
	public void testPrint (string msg) {
		if (msg.Trim()!=string.Empty && Input.GetKeyDown(KeyCode.Return)) {
			// Size must hold integer text, or Convert.ToInt32 throws.
			SendGameMessage(msg, System.Convert.ToInt32(Size), Color);
			TextInput.text= string.Empty;
		}
	}
	
	public void ResizeTextCanvas (Text area) {
		area.CalculateLayoutInputVertical();
		float newAreaHeight= area.preferredHeight;
		float curSizeY= area.rectTransform.sizeDelta.y;
		float sizeX= area.rectTransform.sizeDelta.x;
		
		// The rect is resized only once the preferred height exceeds 208, and it is set to that
		// height minus 16. For example, 300 gives 284, while 200 leaves the rect unchanged.
		float offset= newAreaHeight-16;
		if (newAreaHeight>208) {
			area.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, offset);
		}
	}
}
