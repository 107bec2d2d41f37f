/*
 * Data for one choice button: its action, whether the panel closes immediately on click, and its
 * label.
 */
using UnityEngine.Events;

// Class with choice button info
public class ButtonItem
{
	public UnityAction action;
	public bool closeImmediatly;
	public string text;

	public ButtonItem(UnityAction action, bool closeImmediatly, string text)
	{
		this.action = action;
		this.closeImmediatly = closeImmediatly;
		this.text = text;
	}
}
