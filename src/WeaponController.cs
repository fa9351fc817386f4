/*
 * Base for weapons mounted under a PlayerObject: on the server each Update counts down m_cooldown
 * and calls OnFireOnce while the controller's fire axis is positive. Subclasses override
 * OnFireOnce and set the cooldown with setCooldownByRof.
 */
using UnityEngine;
using UnityEngine.Events;
using BraroTor;

public class WeaponController : GameObjectController 
{
    public AxisCode FireInput;
    public delegate void FireWeaponOnceAction(WeaponController from);
    private IPlayerController m_playerController;
    private PlayerObject m_playerObject;
    protected float m_cooldown = 0f;

    public BraroTor.Networking.NetworkEntity Entity
    { 
        get
        {
            return m_playerObject.Entity;
        }
    }

    public IPlayerController Controller
    {
        get
        {
            return m_playerController;
        }
        set
        {
            m_playerController = value;
        }
    }


    protected override void Start()
    {
        base.Start();
        // The weapon must be a direct child of the PlayerObject; otherwise the controller is never
        // set.
        m_playerObject = gameObject.transform.parent.GetComponent<PlayerObject> ();
        if(m_playerObject != null)
        {
            m_playerController = m_playerObject.PlayerController;
        }
        else
        {
            Debug.Log("Valid playerobject not found!");
        }
    }


    public virtual void OnFireOnce()
    {

    }

    protected override void Update()
    {
        base.Update();
        if (BraroTor.Networking.NetworkObject.IsServer)
        {
            if (m_cooldown > 0f)
                m_cooldown -= Time.deltaTime;

            // Called every frame while the axis is positive, whatever the cooldown, so an override
            // checks m_cooldown itself.
            if (Controller.GetAxis(FireInput) > 0f)
            {
                OnFireOnce();
            }
        }
    }

    protected void setCooldownByRof(float rateOfFire)
    {
        // A rate of 4 per second gives 0.25 s; a rate of 0 gives positive infinity.
        m_cooldown = 1f/rateOfFire;
    }

    
}
