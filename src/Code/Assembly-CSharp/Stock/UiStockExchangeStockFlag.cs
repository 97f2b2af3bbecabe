/*
 * Builds the tooltip for a stock exchange flag: one line with the owner's country name, then one
 * line for each other member's country. Without a CurrentStock it adds nothing and returns false.
 */
using UnityEngine;

public class UiStockExchangeStockFlag : UiBasicView  {
	
public PlayerStockExchange CurrentStock { get; set;}

    protected override bool SetupTooltip()
    {
        if(CurrentStock != null) {
            CurrTooltip.SetLine(null, null);
            CurrTooltip.AddLine(CurrentStock.Owner.Country.interialName, null, false);
			for (int i = 0; i < CurrentStock.Members.Count; i++)
			{
				var member = CurrentStock.Members[i];
                if ((member.PlayerMember != CurrentStock.Owner)) {
                    CurrTooltip.AddLine(member.PlayerMember.Country.interialName, null, false);
                }
            }
            
            return true;
        }
        return false;
    }
}
