using UnityEngine;
using System.Collections.Generic;
//DO NOT DELETE THIS :(
//DO NOT DELETE THIS :(
//DO NOT DELETE THIS :(
public class HideTAB : MonoBehaviour {
	public List<RectTransform> ObjectsToHide;

	// Use this for initialization
	void Start () {
		ObjectsToHide = new List<RectTransform> ();
		// GetComponentsInChildren includes this object's own RectTransform, so it is in the list
		// too.
		ObjectsToHide.InsertRange (0, this.gameObject.GetComponentsInChildren<RectTransform>());
		
	}
	
	// Update is called once per frame
	void Update () {


	}
	public void HideObjects()
	{
		for (int i = 0; i < ObjectsToHide.Count; i++) 
		{
			// Each entry flips from its current active state, so calling twice restores it.
			ObjectsToHide[i].gameObject.SetActive(!ObjectsToHide[i].gameObject.activeInHierarchy);
		}
	}


}
