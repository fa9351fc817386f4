using UnityEngine;

public class PlanetObject : MonoBehaviour
{

    public Sprite RadarIcon;



    // Use this for initialization
    void Start()
    {
        RadarIndicator RI = RadarIndicator.SpawnRadarIndicator(gameObject);
        // Tag is set before registering so the radar sees the indicator as a planet.
        RI.gameObject.tag = "Planet";
        RI.RadarSprite = RadarIcon;
        RI.IndicatorSprite = RadarIcon;
        // Planets stay visible on radar even when obstructed, so no line-of-sight check is
        // applied.
        RI.RequireLineOfSight = false;
        Radar.AddIndicator(RI);
    }

    // Update is called once per frame
    void Update()
    {
		
	}
}
