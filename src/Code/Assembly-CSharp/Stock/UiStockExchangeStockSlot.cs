/*
 * Renders one stock exchange in a list: owner name and flag, its share of the global exchange
 * value, the human player's attraction factor toward the owner, estimated income, and embargo
 * buttons. Assigning CurrentStock passes the stock to the flag tooltip and redraws with a modifier
 * of 1. The embargo buttons open yes/no popups whose confirm actions change the human player's
 * exchange and then redraw. HumanPlayer is read from GlobalManager in OnEnable, and UpdateView and
 * the embargo actions dereference it.
 */
using UnityEngine;
using UnityEngine.UI;

	public class UiStockExchangeStockSlot : UiBasicView {

		[SerializeField]
		Text countryName;

		[SerializeField]
		Image flagTexture;

		[SerializeField]
		Image attractionSlider;
		
		[SerializeField]
		Text attractionFactor;
		
		[SerializeField]
		Text worldGpdCoverage;

		[SerializeField]
		Text incomeForParticipation;
		
		[SerializeField]
		GameObject issueEmbargoButton;
		
		[SerializeField]
		GameObject removeEmbargoButton;
		
		[SerializeField]
		GameObject contentPanel;
		
		[SerializeField]
		UiParameterIconBar modifiersIconBar;
		
		[SerializeField]
		UiStockExchangeStockFlag flagTooltip;
		
		private PlayerStockExchange currentStock;

		[SerializeField]
		string percentageFormat = "{0}%";

		[SerializeField]
		int floatPrecision = 2;
		
		[SerializeField]
		int percentageVisualisationMultiplier = 100;
		
		[SerializeField]
		string issueEmbargoTitle = "STOCK_EXCHANGE_ISSUE_EMBARGO_TITLE";

		[SerializeField]
		string issueEmbargoText = "STOCK_EXCHANGE_ISSUE_EMBARGO_TEXT";
		
		[SerializeField]
		string removeEmbargoTitle = "STOCK_EXCHANGE_REMOVE_EMBARGO_TITLE";
		
		[SerializeField]
		string removeEmbargoText = "STOCK_EXCHANGE_REMOVE_EMBARGO_TEXT";
		
    	public PlayerStockExchange CurrentStock { 
    		get { 
    			return currentStock; 
    		} 
    		// Setting the stock updates the tooltip and redraws at full scale.
    		set { 
    			currentStock = value; 
    			flagTooltip.CurrentStock = value;
    			UpdateView(1.0f);
    		} 
    	}
    	
    	public UiStockExchangeWorldView MainView { get; set; }
    	
        UnityEngine.UI.Text CountryName { get { return countryName; } }

        UnityEngine.UI.Image FlagTexture { get { return flagTexture; } }

    	GameObject IssueEmbargoButton { get { return issueEmbargoButton; } }
    	
    	GameObject RemoveEmbargoButton { get { return removeEmbargoButton; } }
    	
    	Text WorldGpdCoverage { get { return worldGpdCoverage; } }
    	
    	Text IncomeForParticipation { get { return incomeForParticipation; } }
    	
    	GlobalPlayer HumanPlayer { get; set; }
    	
    	string FloatFormat { get { return string.Format("F{0}", floatPrecision); } }

    	public void UpdateView(float percentModificator)
    	{
    		if (CurrentStock == null) {
    			return;
    		}
			
			StockExchangeMember currentMember = CurrentStock.GetMember(HumanPlayer);
			
			// True only when the human player is a member but not the owner; this drives the issue
			// button, the income row and the content panel.
			bool playerIsNotHost = CurrentStock.Owner != HumanPlayer && currentMember != null;
			IssueEmbargoButton.SetActive(playerIsNotHost);
			
			// The remove button needs an active embargo and no war between the two players, which
			// is signalled by the war lookup returning null.
			bool isEmbargoActive = HumanPlayer.Economy.StockExchange.IsEmbargoActive(CurrentStock) && GlobalManager.Instance.war.CountriesIsInWar(HumanPlayer, CurrentStock.Owner) == null;
			RemoveEmbargoButton.SetActive(isEmbargoActive);
    		
    		Country country = CurrentStock.Owner.Country;
    		CountryName.text = country.interialName;  
			FlagTexture.sprite = country.flagSprite;

			float globalStockExchangeValue = CurrentStock.StockManager.GlobalStockExchangeValue;
			// The share times percentModificator, clamped to 0..1, or zero when the global total
			// is not positive. For example, 0.1234 × 1 × 100 with "F2" and "{0}%" shows "12.34%".
			float value = globalStockExchangeValue > 0 ? Mathf.Clamp01(CurrentStock.GlobalStockExchangeValuePercentage * percentModificator) : 0;
			WorldGpdCoverage.text = string.Format(percentageFormat, (value * percentageVisualisationMultiplier).ToString(FloatFormat));
			
			// The same raw factor is used both as the label text and as the fill amount.
			attractionFactor.text = HumanPlayer.Economy.StockExchange.GetAttractionFactor(CurrentStock.Owner).ToString();
			attractionSlider.fillAmount = HumanPlayer.Economy.StockExchange.GetAttractionFactor(CurrentStock.Owner);
			
			bool showIncomeLabel = playerIsNotHost;
			// Toggles the label's parent object, which hides the label together with its siblings.
			IncomeForParticipation.transform.parent.gameObject.SetActive(showIncomeLabel);
			if (showIncomeLabel) {
                IncomeForParticipation.text = CurrentStock.EstimatedMoneyIncomeForMember.ToString();
			}
			
			// The content panel hides only when the human player neither participates nor has an
			// active, non-war embargo here. SetActive runs only when the state changes.
			bool showContentPanel = playerIsNotHost || isEmbargoActive;
			if(contentPanel.activeSelf != showContentPanel) {
				contentPanel.SetActive(showContentPanel);
			}
    	}
    	
    	public void ClickOnFlag()
		{
			var cSelector = GlobalManager.Instance.camSelector;
			if (cSelector != null && CurrentStock != null) {
				cSelector.SetTarget(CurrentStock.Owner.CapialProvince.Pos);
			}
		}
		
		public void IssueEmbargoButtonAction()
		{
			PlayerStockExchange playerStockExchange = HumanPlayer.Economy.StockExchange;
			// The popup opens only if no embargo exists yet; the No callback is null.
			if (!playerStockExchange.IsEmbargoActive(CurrentStock)) {
				UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(IssueEmbargo, null, GetPopupTitle(issueEmbargoTitle), GetPopupText(issueEmbargoText), UiPopupSetupManager.PopupType.stockEmbargoAdd, true, null);
			}
		}
		
		public void RemoveEmbargoButtonAction()
		{
			PlayerStockExchange playerStockExchange = HumanPlayer.Economy.StockExchange;
			if (playerStockExchange.IsEmbargoActive(CurrentStock)) {
				UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(RemoveEmbargo, null, GetPopupTitle(removeEmbargoTitle), GetPopupText(removeEmbargoText), UiPopupSetupManager.PopupType.stockEmbargoRemove, true, null);
			}
		}
		
		string GetPopupTitle(string textKey)
		{
			LanguageManager lManager = LanguageManager.Instance;
			string popupTitle = lManager.GetValue(textKey);		
			return popupTitle;
		}

		string GetPopupText(string textKey)
		{
			LanguageManager lManager = LanguageManager.Instance;
			// The owner's country name is itself looked up as a localization key before being
			// inserted into the text.
			string countryName = lManager.GetValue(CurrentStock.Owner.Country.interialName);
			string popupText = lManager.GetValue(textKey);
            popupText = string.Format(popupText, countryName);
			return popupText;
		}
		
		void IssueEmbargo()
		{
			PlayerStockExchange playerStockExchange = HumanPlayer.Economy.StockExchange;
			// Redraws so the embargo buttons reflect the new state.
			playerStockExchange.IssueEmbargo(CurrentStock, true);
			UpdateView(1.0f);
		}
		
		void RemoveEmbargo()
		{
			PlayerStockExchange playerStockExchange = HumanPlayer.Economy.StockExchange;
			playerStockExchange.RemoveEmbargo(CurrentStock, true);
			UpdateView(1.0f);
		}
		
		void OnEnable()
		{
			HumanPlayer = GlobalManager.Instance.Player;
		}
    }
