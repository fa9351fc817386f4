/*
 * An entity indicator that the radar can take over. While ShowOnRadar is set, it skips the base
 * LateUpdate so the radar's screen position stays. While pinging, its image fades each frame until
 * resetPing restores full alpha. It unregisters from the radar when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarIndicator : EntityIndicator
{
    [Tooltip ("Sprite that shows on radar. Can be different than the one shown on screen.")]
    public Sprite RadarSprite;
    
    public bool ShowOnRadar;

    public bool AlwaysShowOnRadar;

    private float pingFadeOutMultiplier = 1.5f;

    public LayerMask RadarLayerMask;

    public bool RequireLineOfSight = true;

    private bool ping = true;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        //sprite fadeout
        if (ping) {
            spriteFadeout ();
        }
    }

    private void spriteFadeout()
    {
        if (m_indicatorImage != null) {
            Color fadec = m_indicatorImage.color;
            fadec.a *= 1 - (pingFadeOutMultiplier*Time.deltaTime);
            m_indicatorImage.color = fadec;
        }
    }

    protected override void LateUpdate()
    {
        if(!ShowOnRadar){
            base.LateUpdate ();
        }
    }

    protected override void OnDestroy ()
    {
        Radar.RemoveIndicator (this);
        base.OnDestroy ();
    }

    public void Ping(float duration, float magnitude)
    {
        ping = true;
        // Duration 0.2 and magnitude 0.25 give 0.9 × 0.2 × 0.25 = 0.045, so at 60 fps alpha drops
        // by about 0.075% each frame.
        pingFadeOutMultiplier = 0.9f*duration*magnitude;
        Invoke ("resetPing", duration);
    }

    private void resetPing()
    {
        ping = false;
        Color alphaFix = m_indicatorImage.color;
        alphaFix.a = 1;
        m_indicatorImage.color = alphaFix;
    }

    public static RadarIndicator SpawnRadarIndicator(GameObject target)
    {
        RadarIndicator radarIndicator = Instantiate ((GameObject) Resources.Load 
            ("Prefabs/Hud/RadarIndicator")).GetComponent<RadarIndicator> ();
        radarIndicator.transform.SetParent (GameObject.Find ("UI").transform, false);
        radarIndicator.Target = target;
        return radarIndicator;
    }

    public void UseRadarSprite()
    {
        SetSprite (RadarSprite);
    }

    public bool HasLineOfSight(GameObject to)
    {
        if (!RequireLineOfSight) {
            return true;
        }

        RaycastHit2D hit;
        
        Collider2D myCollider = null;
        // The first non-trigger collider in the object's hierarchy is the one the line must reach;
        // with none, the answer is false.
        foreach (Collider2D c in to.GetComponentsInChildren<Collider2D>()) {
            if (!c.isTrigger) {
                myCollider = c;
                break;
            }
        }

        Vector2 lineStart = (Vector2)((to.transform.position - Target.transform.position).normalized * 25 +
                                                Target.transform.position);

        // Linecast returns the first collider on RadarLayerMask along the line, so anything in
        // between blocks the sight.
        hit = Physics2D.Linecast (lineStart, to.transform.position, RadarLayerMask);

        if (myCollider != null && hit.collider == myCollider) {
            return true;
        }
        
        return false;
    }

    public void SetRadarPosition(Vector2 position)
    {
        setFromScreenPosition (position);
    }
}
