/*
 * Only references to the upper widget's six text fields, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpperWidget : MonoBehaviour {

	public Text dayText;
	public Text foodText;
	public Text dexText;
	public Text moneyText;
	public Text rankText;
	public Text backText;
}
