/*
 * Swatch that shows the picked colour. Each indicator joins a static list on Start and leaves it
 * when destroyed. Each setter changes this instance's h, s or b and then paints that colour onto
 * every registered indicator's Image, so all swatches show the last edited colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorIndicator : MonoBehaviour {

    private HSBColor HSBcol;

    private static List<ColorIndicator> IndicatorList  = new List<ColorIndicator>();

    public ColorHuePicker HuePicker;

    private void Start()
    {
        // This reads the hue the hue picker stored in its Awake, which Unity runs before any
        // Start.
        HSBcol = new HSBColor(HuePicker.GetBarValue(), 1, 1);
        IndicatorList.Add(this);
        ApplyColor();
    }

    void ApplyColor()
    {
        foreach(ColorIndicator ind in IndicatorList)
        {
            ind.gameObject.GetComponent<Image>().color = HSBcol.ToColor();
        }
    }

    public void SetHue(float value)
    {
        HSBcol.h = value;
        ApplyColor();
    }

    public void SetBrightness(float value)
    {
        HSBcol.b = value;
        ApplyColor();
    }

    public void SetSaturation(float value)
    {
        HSBcol.s = value;
        ApplyColor();
    }

    void SetSaturationBrightness(Vector2 sb)
    {
        HSBcol.s = sb.x;
        HSBcol.b = sb.y;
        ApplyColor();
    }

    private void OnDestroy()
    {
        IndicatorList.Remove(this);
    }
}
