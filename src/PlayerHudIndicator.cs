/*
 * An EntityIndicator subclass that only forwards Start and Update to its base.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHudIndicator : EntityIndicator
{
	
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override void Update ()
	{
		base.Update ();
		
	}

}
