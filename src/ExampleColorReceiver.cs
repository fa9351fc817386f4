using UnityEngine;

public class ExampleColorReceiver : MonoBehaviour {
	Color color;

	void OnColorChange (HSBColor color) {
		this.color= color.ToColor();
	}

	void OnGUI() {
		Rect rect = Camera.main.pixelRect;
		Rect rect2 = new Rect(rect.center.x + rect.height / 6f + 50, rect.center.y, 100, 100);
		GUI.Label(rect2, "#" +   ToHex(color.r) + ToHex(color.g) + ToHex(color.b));
	}

	string ToHex(float n) {
		return ((int)(n * 255)).ToString("X").PadLeft(2, '0');
	}
}
