/*
 * Provides empty virtual Unity lifecycle hooks for controller subclasses to override. The base
 * methods do nothing, so overrides need not call them.
 */
using UnityEngine;

/// <summary>
/// A base class for a game's object controller.
/// Controllers _do_ the logic work, things which are not representation. They control and coordinate behavior.
/// </summary>
public class GameObjectController : MonoBehaviour {

	protected virtual void Awake () {
	
	}
	
	protected virtual void Start () {
	
	}

	protected virtual void FixedUpdate() {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		
	}
	
	protected virtual void LateUpdate () {
	
	}
}
