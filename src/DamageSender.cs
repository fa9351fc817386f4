/*
 * Deals damage through a 2D trigger or within a radius, building each DamageInfo from the
 * inspector value, the damage type and the owner id.
 */
using UnityEngine;
using BraroTor.Networking;

public class DamageSender : MonoBehaviour {
	
	public int DamageValue;
	public DamageInfo.DType DamageType;
	int m_ownerId;
	
	public DamageInfo Damage {
		get {
			// Each read builds a new instance. The setter copies value and type but not the
			// sender, so m_ownerId stays as it was.
			return new DamageInfo(DamageType, DamageValue, m_ownerId);
		}
		set {
			DamageValue= value.Value;
			DamageType= value.Type;
		}
	}
	
	public int OwnerId {
		get {
			return m_ownerId;
		}
		set {
			m_ownerId= value;
		}
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}

	public static void SendRadiusDamage (GameObject origin, DamageInfo damage, float radius) {
		// The origin's own receiver is skipped. Distances use Vector2, so z is ignored, and only
		// receivers strictly inside the radius are hit. All of them receive the same DamageInfo
		// instance.
		DamageReceiver dRealOrigin= origin.GetComponent<DamageReceiver>();
		
		DamageReceiver[] damageReceivers= GameObject.FindObjectsOfType<DamageReceiver>();
		foreach (DamageReceiver dR in damageReceivers) {
			if (dRealOrigin== dR)
				continue;
			
			if (Vector2.Distance(dR.gameObject.transform.position,origin.transform.position)<radius) {
				Debug.Log("Send radius damage: "+damage.Value);
				dR.ReceiveDamage(damage);
			}
		}
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if (NetworkObject.IsServer) {
			DamageReceiver receiver= other.GetComponentInParent<DamageReceiver>();
			if (receiver != null) {
				// The receiver may sit on the collider or on a parent. A return of 0, which both
				// DamageReceiver and Destructible always give, expires this object, so it needs a
				// LifeExistance component.
				if (receiver.ReceiveDamage(Damage) == 0) {
					gameObject.GetComponent<LifeExistance>().Expire();
				}
				Debug.Log(gameObject.name+" Damage Sender Trigger: "+receiver.gameObject.name);
			}
		}
	}
}
