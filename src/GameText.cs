/*
 * Holds chat message text, optionally wrapped in rich-text size and colour tags.
 */
using UnityEngine;

public class GameText {
	public string Message;
	public int Size= 14;
	public string Colour= "black";
	
	public GameText (string inputMessage, int size, string color) {
		// For example, ("hi", 14, "gray") produces "<size=14><color=gray>hi</color></size>".
		Message= "<size="+size+"><color="+color+">" + inputMessage + "</color></size>";
		Size= size;
		Colour= color;
	}

	public GameText (string inputMessage) {
		// Size and Colour keep their defaults here, and neither is applied to Message.
		Message= inputMessage;
	}
}
