/*
 * Places radar indicators at the target's screen position clamped to the screen edges: x = 2500 on
 * a 1920-pixel screen becomes 1920.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenEdgeRadar : Radar
{
    protected override Vector2 getPositionOnRadar(RadarIndicator radarObj)
    {
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(radarObj.Target.transform.position);
        screenPoint.x = Mathf.Max (Mathf.Min (Screen.width, screenPoint.x), 0);
        screenPoint.y = Mathf.Max (Mathf.Min (Screen.height, screenPoint.y), 0);
        return screenPoint;
    }
}
