/*
 * Displays one diamond pack. Init shows the amount, bonus percent and price, and picks tab 1 when
 * the item's state is negative. Pressing the button sends the item to the activator object by
 * SendMessage: to ReteyGetDiaItem for a negative state, otherwise to DiaItemSelect.
 */
using UnityEngine;

public class ShopDiaSlot : MonoBehaviour {
	public GameObject activator;
	public UnityEngine.UI.Text itemName;
	public UnityEngine.UI.Text bonusName;
	public UnityEngine.UI.Text buyBtnName;
	public UnityEngine.UI.Text costUnitText;
	public DCTab buttonTab;
	
	DiaItemData itemData;
	
	public void Init(DiaItemData diaData)
	{
		itemData = diaData;
		
		buttonTab.TabSelect(itemData.state < 0 ? 1 : 0);
		if(bonusName != null)
		{
			bonusName.gameObject.SetActive(itemData.bonus > 0);
			bonusName.text = string.Format("+{0}%", itemData.bonus.ToString());
		}
		
		// Amounts above 999 use the short form from intToSimple.
		if(itemData.dia > 999)		itemName.text = DCUtility.intToSimple(itemData.dia, true);
		else	 				itemName.text = itemData.dia.ToString("N0");
		
		buyBtnName.text = string.Format("{0}", itemData.cost.ToString("0.00"));
		
		costUnitText.text = "$"; 
	}
	
	public void ButtonAct()
	{
		if(itemData.state < 0)	activator.SendMessage("ReteyGetDiaItem", itemData);
		else 				activator.SendMessage("DiaItemSelect", itemData);
	}
}
