/*
 * Brightness bar of an HSB picker. Dragging it sets the indicator's brightness and retints the
 * saturation bar. The hue bar calls SetColor(HSBColor), which paints this bar and stores the hue.
 * The saturation bar calls SetColor(float), which repaints the bar from the stored hue, the given
 * value and 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorBrightnessPicker : MonoBehaviour {

    public ColorIndicator Indicator;
    public Scrollbar BrightnessScrollBar;
    public ColorSaturationPicker SaturationPicker;
    float m_brightValue = 0;   //setting default values
    HSBColor BarColor;

    private void Awake()
    {
        m_brightValue = BrightnessScrollBar.value;
        BarColor = HSBColor.FromColor(gameObject.GetComponent<Image>().color);
    }

    public void SetColor(HSBColor color) {
        gameObject.GetComponent<Image>().color = color.ToColor();
        BarColor = color;
    }
    
    public void SetColor(float value) {
        gameObject.GetComponent<Image>().color = new HSBColor(BarColor.h, value, 1).ToColor();
    }

    public void OnDrag (float value)
    {
        Indicator.SetBrightness(value);
        SaturationPicker.SetColor(value);
    }
}
