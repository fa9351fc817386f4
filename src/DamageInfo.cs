/*
 * Holds the damage from one hit: its type, its amount and the Player who caused it, looked up from
 * an object id.
 */
using UnityEngine;
using BraroTor;

[System.Serializable]
public class DamageInfo {
	/// <summary>
	/// The values are powers of two, so they can be combined as bit flags.
	/// </summary>
	public enum DType {Kinetic=1, Impact=2, Heat=4, Electric=8};

	int m_value;
	DType m_type;
	Player m_player;
	
	public DamageInfo (DType type, int damageValue, int senderId) : this (type, damageValue) {
		SenderId= senderId;
	}
	public DamageInfo (DType type, int damagevalue) {
		m_value= damagevalue;
		m_type= type;
	}
	
	public DType Type {
		get {
			return m_type;
		}
		set {
			m_type= value;
		}
	}
	public int Value {
		get {
			return m_value;
		}
		set {
			m_value= value;
		}
	}
	public int SenderId {
		get {
			return m_player.PlayerObjectId;
		} set {
			// An unknown id is ignored and the previous sender stays, which is null for a new
			// instance.
			Player res= Player.GetPlayer(value);
			if (res!=null)
				m_player= res;
		}
	}
	public Player Sender {
		get {
			return m_player;
		}
	}
}
