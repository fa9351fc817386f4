/*
 * Saturation bar of the picker. Dragging it sets the indicator's saturation and retints the
 * brightness bar. SetColor(HSBColor), called from the hue bar, paints this bar and stores the hue.
 * SetColor(float), called from the brightness bar, repaints the bar from the stored hue, 1 and the
 * value, and repaints the background from the hue, 0 and the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSaturationPicker : MonoBehaviour {
  
    public ColorIndicator Indicator;

    public Scrollbar SaturationScrollBar;
    public ColorBrightnessPicker BrightnessBar;
    public Image SaturationBackGround;

    HSBColor BarColor;
    float m_satValue = 0;   //setting default values

    private void Awake()
    {
        m_satValue = SaturationScrollBar.value;
        BarColor = HSBColor.FromColor(gameObject.GetComponent<Image>().color);
    }

    public void SetColor(HSBColor color)
    {
        gameObject.GetComponent<Image>().color = color.ToColor();
        BarColor = color;
    }

    public void OnDrag(float value)
    {
        Indicator.SetSaturation(value);
        BrightnessBar.SetColor(value);
    }

    public void SetColor(float value)
    {
        gameObject.GetComponent<Image>().color  = new HSBColor(BarColor.h, 1, value).ToColor();
        SaturationBackGround.color = new HSBColor(BarColor.h, 0, value).ToColor();
    }
}
