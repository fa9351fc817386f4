using UnityEngine;

/// <summary>
/// Shows the last HSBColor it received as a hex label to the right of the camera's centre.
/// </summary>
public class ExampleColorReceiver : MonoBehaviour {
	Color color;

	void OnColorChange (HSBColor color) {
		this.color= color.ToColor();
	}

	void OnGUI() {
		Rect rect = Camera.main.pixelRect;
		Rect labelRect = new Rect(rect.center.x + rect.height / 6f + 50, rect.center.y, 100, 100);
		GUI.Label(labelRect, "#" +   ToHex(color.r) + ToHex(color.g) + ToHex(color.b));
	}

	string ToHex(float n) {
		// Scales a channel to 0 to 255 and pads it to two hex digits. For example, 0.02 gives 5,
		// shown as "05", and 1 gives "FF".
		return ((int)(n * 255)).ToString("X").PadLeft(2, '0');
	}
}
