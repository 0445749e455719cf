/*
 * Shows a DCCost as a label and an icon. A not-available cost shows "-" and a free cost shows
 * "Free", both with the icon hidden. Any other type shows its amount, tinted one color for dia and
 * another for every other type, with a sprite fetched by the type's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCCostControl : MonoBehaviour {
	public Image costType;
	public Text amountText;
	public int shortingLimit;

	private DCCost cost;

	public DCCost Cost{
		get{ return cost; }
		set{
			cost = value;
			if( cost.type == DCCostType.notAvailable){
				amountText.text = "-";
				costType.gameObject.SetActive( false);
			}else if( cost.type == DCCostType.free){
				amountText.text = "Free";
				costType.gameObject.SetActive( false);
			}else{
				// Shortening is off when shortingLimit is 0 or less. With a limit of 9999, an
				// amount of 12000 goes to DCUtility.intToSimple, while 9999 is shown grouped as
				// "9,999".
				if(shortingLimit > 0 && (int)cost.amount > shortingLimit){
					amountText.text = DCUtility.intToSimple((int)cost.amount, true);
				}else{
					amountText.text = cost.amount.ToString("N0");
				}				
				amountText.color = cost.type == DCCostType.dia ? new Color( 0.0f, 0.95f, 1.0f, 1.0f) : new Color( 1.0f, 0.86f, 0.0f, 1.0f);
				costType.gameObject.SetActive( true);
				costType.sprite = SpriteProvider.Instance.GetSprite(cost.type.ToString());
				if(!costType.preserveAspect)
					costType.SetNativeSize();
			}
		}
	}
}
