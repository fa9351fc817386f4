/*
 * Adds up hull damage against HullStrength and, on the server, raises OnDestroyedByDamageEvent
 * once when the condition reaches zero or below.
 */
using UnityEngine;
using BraroTor.Networking;

public class Destructible : DamageReceiver {
	
	public int HullStrength= 100;
	int m_hullDamage;
	bool m_destroyed= false;
	
	public delegate void DestroyedByDamageAction (Destructible sender);
	public event DestroyedByDamageAction OnDestroyedByDamageEvent;
	
	public int HullDamage {
		get {
			return m_hullDamage;
		}
		set {
			// Only increases are passed on, as Kinetic damage; setting a lower value has no
			// effect.
			int diff= value - m_hullDamage;
			if (diff>0) {
				ReceiveDamage(new DamageInfo(DamageInfo.DType.Kinetic, diff));
			}
		}
	}
	
	public int HullCondition {
		get {
			return HullStrength - HullDamage;
		}
	}
	
	public float HullConditionPercentage {
		get {
			// For example, a strength of 100 with 25 damage gives 0.75. The value goes negative
			// once damage exceeds strength.
			return (float) HullCondition/(float) HullStrength;
		}
	}
	
	void Start () {
	}
	
	void Update () {
	
	}
	
	public bool IsDestroyed {
		get {
			return m_destroyed;
		}
	}
	
	public override float ReceiveDamage (DamageInfo damage) {
		base.ReceiveDamage(damage);
		
		// Damage adds up on every peer, but the destroyed flag and the event are set only on the
		// server, and only once.
		m_hullDamage+= damage.Value;
		if (HullCondition<=0 && !m_destroyed && NetworkObject.IsServer) {
			if (OnDestroyedByDamageEvent!= null)
				OnDestroyedByDamageEvent(this);
			m_destroyed= true;
		}
		
		return 0;
	}
}
