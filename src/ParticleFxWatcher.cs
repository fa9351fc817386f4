/*
 * Destroys the given game object outright when its lifetime expires.
 */
using UnityEngine;

public class ParticleFxWatcher : ILifetimeWatcher {
	#region ILifetimeWatcher implementation
	public void Expire (UnityEngine.GameObject gObject)
	{
		GameObject.Destroy (gObject);
	}
	#endregion

}
