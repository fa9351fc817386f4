/*
 * Hue bar of the picker. Awake applies the scrollbar's starting value. Each drag sets the
 * indicator's hue and repaints the brightness and saturation bars with that hue, setting the other
 * two components to 1.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class ColorHuePicker : MonoBehaviour{
 
    public ColorIndicator Indicator;
    
    public Scrollbar HueScrollBar;
    public ColorBrightnessPicker BrightnessBar;
    public ColorSaturationPicker SaturationBar;

    private float m_hueValue = 0;

    private void Awake()
    {
        m_hueValue = HueScrollBar.value;
        OnDrag(m_hueValue);
    }

    void SetColor(HSBColor color)
    {
        SendMessage("SetDragPoint",new Vector3(color.h, 0, 0));
    }

    public float GetBarValue()
    {
        return m_hueValue;
    }

    public void OnDrag (float value)
    {
        Indicator.SetHue(value);
        BrightnessBar.SetColor(new HSBColor(value, 1, 1));
        SaturationBar.SetColor(new HSBColor(value, 1, 1));
    }
}
