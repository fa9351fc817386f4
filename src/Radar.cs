/*
 * Abstract base for the radar that decides every UpdateInterval seconds which registered
 * RadarIndicator objects to show. The most recently awakened instance becomes the static
 * singleton, which the static AddIndicator and RemoveIndicator use. While a local player exists,
 * each pass shows indicators marked always-on, or off screen with line of sight to the player.
 * Shown indicators go to a position the subclass computes; the rest return to their default
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BraroTor.Networking;

public abstract class Radar : MonoBehaviour
{
    public static Radar RadarSingleton;

    private List<RadarIndicator> m_radarIndicators;
    public LayerMask RadarLayerMask;
    private float m_updateCountDown;
    public float PingMagnitude;

    [Tooltip ("Interval between radar updates, in seconds")]
    public float UpdateInterval = 0.2f;

    [Tooltip ("Total range of the radar")]
    public float Radius = 1000;

    public bool EnableRadarPing = true;

    public float AwayFromPlanetWarningDistance = 5000;

    protected abstract Vector2 getPositionOnRadar(RadarIndicator radarObj);

    protected virtual void Awake()
    {
        m_radarIndicators = new List<RadarIndicator>();

        if (RadarSingleton != null)
        {
            Debug.Log ("Assigned new radar singleton");
        }

        RadarSingleton = this;

        // A zero PingMagnitude defaults to 1.25 × UpdateInterval, which is 0.25 for the default
        // 0.2 s.
        if (PingMagnitude == 0) {
            PingMagnitude = UpdateInterval*1.25f;
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void FixedUpdate()
    {
        if (PlayerSync.MyPlayer != null) {
            radarUpdate ();
        }
    }

    private void radarUpdate ()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step. With 0.2 s and a 0.02 s step, a
        // pass runs roughly every eleventh physics step.
        if (m_updateCountDown <= 0) {
            int enemyIndicators = 0;

            foreach (RadarIndicator radarObj in m_radarIndicators) {
                if (radarObj != null) {
                    enemyIndicators++;
                    if (radarObj.AlwaysShowOnRadar || (radarObj.OutOfScreen && radarObj.HasLineOfSight (PlayerSync.MyPlayer.gameObject))) {

                        if (radarObj.gameObject.tag == "Planet") {
                            float distanceFromPlanet = Vector2.Distance (radarObj.transform.position, PlayerSync.MyPlayer.gameObject.transform.position);
                            if (distanceFromPlanet > AwayFromPlanetWarningDistance) {
                                // The duration is the interval in milliseconds, 200 for 0.2 s, and
                                // the warning repeats on each pass while the player stays too far
                                // away.
                                HeadsUp.Now ("Turn back! Get back to the planet and fight!", (int)(UpdateInterval * 1000), false, false);
                            }
                        }
                  
                        radarObj.UseRadarSprite ();
                        showOnRadar (radarObj);

                    } else {
                        radarObj.UseDefaultSprite ();
                        radarObj.ShowOnRadar = false;
                        
                    }
                }
            }

            m_updateCountDown = UpdateInterval;
        }else{
            m_updateCountDown -= Time.deltaTime;
        }
    }

    protected void showOnRadar(RadarIndicator radarObj)
    {
        radarObj.ShowOnRadar = true;
        if (EnableRadarPing) {
            radarObj.Ping (UpdateInterval, PingMagnitude);
        }
        radarObj.SetRadarPosition (getPositionOnRadar (radarObj));
    }

    private void addIndicator(RadarIndicator indicator)
    {
        // Duplicate registrations are ignored; the radar's layer mask is copied onto the indicator
        // for its line-of-sight cast.
        if (!m_radarIndicators.Contains (indicator)) {
            indicator.RadarLayerMask = RadarLayerMask;
            m_radarIndicators.Add (indicator);
        }
    }

    private void removeIndicator(RadarIndicator indicator)
    {
        if (m_radarIndicators.Contains (indicator)) {
            m_radarIndicators.Remove (indicator);
        }
    }

    public static void AddIndicator(RadarIndicator indicator)
    {
        RadarSingleton.addIndicator (indicator);
    }

    public static void RemoveIndicator(RadarIndicator indicator)
    {
        RadarSingleton.removeIndicator (indicator);
    }

}
