/*
 * Converts colours between Unity's RGB Color and hue, saturation and brightness, carrying alpha
 * through unchanged. ToColor gives grey at brightness b when saturation is 0. Otherwise it fills
 * the channels from the sixth of the hue circle that h falls in. FromColor takes brightness from
 * the largest channel, saturation from the spread below it, and the hue sector from which channel
 * is largest.
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each from 0 to 1.
/// </summary>
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = 1;
    }

    public Color ToColor()
    {
        float red = b;
        float green = b;
        float blue = b;

        if (s > 0)
        {
            // The hue circle is split into six sectors; a hue of 1 wraps round to red like 0.
            float sector = (h * 6) % 6;
            int i = (int)sector;
            // For example, h 0.25, s 1 and b 1 give sector 1.5, i 1, f 0.5, p 0 and q 0.5, so case
            // 1 returns (0.5, 1, 0).
            float f = sector - i;
            float p = b * (1 - s);
            float q = b * (1 - s * f);
            float t = b * (1 - s * (1 - f));

            switch (i)
            {
                case 0: red = b; green = t; blue = p; break;
                case 1: red = q; green = b; blue = p; break;
                case 2: red = p; green = b; blue = t; break;
                case 3: red = p; green = q; blue = b; break;
                case 4: red = t; green = p; blue = b; break;
                default: red = b; green = p; blue = q; break;
            }
        }

        return new Color(red, green, blue, a);
    }

    public static HSBColor FromColor(Color color)
    {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float delta = max - min;

        float hue = 0;
        if (delta > 0)
        {
            // For example, (1, 0.5, 0) has red as its largest channel, so hue is (0.5 - 0) / 1 =
            // 0.5, then 0.5 / 6 ≈ 0.083, with s 1 and b 1.
            if (max == color.r)
                hue = (color.g - color.b) / delta;
            else if (max == color.g)
                hue = 2 + (color.b - color.r) / delta;
            else
                hue = 4 + (color.r - color.g) / delta;

            hue /= 6;
            if (hue < 0)
                hue += 1;
        }

        HSBColor ret = new HSBColor(hue, max > 0 ? delta / max : 0, max);
        ret.a = color.a;
        return ret;
    }
}
