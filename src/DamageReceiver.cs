/*
 * Lets a component take damage and notify OnReceiveDamageEvent subscribers. ImpactSoundContainer
 * pairs an audio clip with a damage type for the ImpactSounds list.
 */
using UnityEngine;
using BraroTor.Networking;
using System.Collections.Generic;

public class ImpactSoundContainer {
	public AudioClip clip;
	public DamageInfo.DType damageType;
} 

public class DamageReceiver : MonoBehaviour {
	public delegate void DamageReceivedAction (DamageReceiver sender, DamageInfo damage) ;
	public event DamageReceivedAction OnReceiveDamageEvent;
	
	public List<ImpactSoundContainer> ImpactSounds;
	
	void Start () {
		
	}
	
	void Update () {
		
	}

	//server-side
	public virtual float ReceiveDamage (DamageInfo damage) {
		// The event fires only on the server and only when it has subscribers. The method returns
		// 0, which DamageSender reads as the hit being absorbed.
		if (OnReceiveDamageEvent!= null && NetworkObject.IsServer) {
			OnReceiveDamageEvent(this, damage);
			Debug.Log (damage.Value+" "+damage.Type +" damage to " + gameObject.name);
		}
		return 0;
	}
}
