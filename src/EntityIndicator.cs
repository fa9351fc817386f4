/*
 * Spawns a HUD marker that follows a target. It takes its colour from the target player's entity
 * and hides its image whenever it has no sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntityIndicator : FollowUi {
	
	protected Image m_indicatorImage;
	public Sprite IndicatorSprite;
	public bool usePlayerColor= true;
	
	public Color IndicatorColor {
		get {
			return m_indicatorImage.color;
		} set {
			if (m_indicatorImage!=null)
				m_indicatorImage.color= value;
		}
	}
	
	protected override void Start () {
		base.Start ();
		// The image is found only here, so SetSprite and the IndicatorColor setter do nothing
		// before Start. Start then applies IndicatorSprite in any case.
		m_indicatorImage= GetComponentInChildren<Image>();
		PlayerObject po= Target.GetComponent<PlayerObject>();
		if (po!=null && usePlayerColor)
			IndicatorColor= po.Entity.EntityColor;
		SetSprite(IndicatorSprite);
	}
	
	protected override void Update () {
		base.Update ();
		// Checking the sprite every frame lets SetSprite(null) hide the marker and
		// UseDefaultSprite show it again.
		if (m_indicatorImage.sprite== null) {
			m_indicatorImage.enabled= false;
		} else {
			if (!m_indicatorImage.enabled)
				m_indicatorImage.enabled= true;
		}
	}
	
	protected override void LateUpdate () {
		base.LateUpdate ();
	}
	
	public static EntityIndicator SpawnEntityIndicator (GameObject target) {
		GameObject prefab= Resources.Load("Prefabs/Hud/EntityIndicator") as GameObject;
		GameObject indObj= Instantiate(prefab);
		EntityIndicator ind= indObj.GetComponent<EntityIndicator>();
		// Passing false keeps the prefab's local layout instead of its world position. Target is
		// set right after instantiation, before Start runs, so Start can read the target's
		// PlayerObject.
		ind.transform.SetParent(GameObject.Find("UI").transform, false);
		ind.Target= target;
		return ind;
	}
	
	public void SetSprite (Sprite sprite) {
		if (m_indicatorImage!=null){
			m_indicatorImage.sprite= sprite;
		}
	}
	
	public void UseDefaultSprite () {
		SetSprite(IndicatorSprite);
	}
}
