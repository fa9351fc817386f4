/*
 * Formats system notices as size-14 gray rich text.
 */
using UnityEngine;

public class SystemText : GameText {
	
	public SystemText (string message) : base (message, 14, "gray") {
		
	}
}
