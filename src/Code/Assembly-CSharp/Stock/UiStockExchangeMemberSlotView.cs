/*
 * Displays one stock exchange member as a row: country name, flag, income, a participation bar, an
 * attraction-sources bar, a GDP bar and one rating icon per upgrade level. Assigning CurrentMember
 * runs LoadMember, which refreshes every widget, fills the localized percentage texts and calls
 * UpdateRating to match the icon count to the member's upgrade level. The upgrade, degrade and
 * remove actions each open a yes/no popup. The upgrade and degrade confirm callbacks change the
 * exchange and then call LoadMember again so the row shows the new level. Awake hands each tooltip
 * component a reference back to this row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

	public class UiStockExchangeMemberSlotView : UiBasicView 
	{
        /// <summary>
        /// Backing field; assign through CurrentMember so the row is refreshed.
        /// </summary>
        StockExchangeMember currentMember;

        [SerializeField]
		UiStockTooltipMissingAp missingApTooltip;		
		
		[SerializeField]
		UiStockTooltipAttractionSlider attractionTooltipSlider;
		
		[SerializeField]
		UiStockTooltipAttractionSlider influenceTooltipSlider;
		
		[SerializeField]
		UiStockTooltipAttractionSlider gdpTooltipSlider;

		[SerializeField]
		Text countryNameLabel;

		[SerializeField]
		Image flagTexture;

		[SerializeField]
		Text gdpIncomeLabel;

		[SerializeField]
		Image attractionFactorSlider;

		[SerializeField]
		Image gdpOnWorldSlider;

		[SerializeField]
		Image attractionFactorSourcesSlider;

		[SerializeField]
		GameObject ratingRoot;
		
		[SerializeField]
		Button upgradeButton;
		
		[SerializeField]
		Button degradeButton;
		
		[SerializeField]
		GameObject ratingObject;
		
		[SerializeField]
		GameObject ratingIcon;
		
		[SerializeField]
		GameObject removeUserButton;
		
		[SerializeField]
		string percentageFormat = "{0}%";

        [SerializeField]
        float percentageMultiplier = 100;
		
		[SerializeField]
		string upgradeMemberKey = "STOCK_EXCHANGE_UPGRADE_POPUP";
		
		[SerializeField]
		string degradeMemberKey = "STOCK_EXCHANGE_DEGRADE_POPUP";
		
		[SerializeField]
		string missingAPKey = "STOCK_EXCHANGE_AP_COST_TOOLTIP";

		[SerializeField]
		string removeMemberTitleKey = "STOCK_EXCHANGE_REMOVE_MEMBER_TITLE";

		[SerializeField]
		string removeMemberKey = "STOCK_EXCHANGE_REMOVE_MEMBER_TEXT";

        [SerializeField]
        float attractionFactorPrecision = 2;
		
		[SerializeField]
		float percentageVisualisationMultiplier = 100;

        [SerializeField]
		string blockPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_BLOCK";
		
		[SerializeField]
		string civilizationPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_CIVILIZATION";

        [SerializeField]
        string distancePercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_DISTANCE";
		
		[SerializeField]
		string projectsPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_PROJECTS";

        [SerializeField]
        string ownerPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_OWNER";

        [SerializeField]
        string relationsPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_RELATIONS";
		
		[SerializeField]
		string ownStockPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_OWN_STOCK";
		
		/// <summary>
		/// Instantiated rating icons; UpdateRating keeps their count equal to
		/// CurrentMember.UpgradeLevel.
		/// </summary>
		List<GameObject> ratingList = new List<GameObject>();
		
		public StockExchangeMember CurrentMember { 
			get { 
				return currentMember; 
			} 
			// Setting the member rebuilds the row at once, so callers need no separate LoadMember
			// call. Assigning null leaves the widgets showing the previous member, because
			// LoadMember then does nothing.
			set {
				currentMember = value;
				LoadMember();
			} 
		}
		
		/// <summary>
		/// Numeric format string built from attractionFactorPrecision, e.g. 2 gives "F2".
		/// </summary>
		protected string FloatPrecision { 
			get { 
				return string.Format("F{0}", attractionFactorPrecision);
			}
		}
		
		/// <summary>
		/// Public localized labels, filled again on every LoadMember from the matching key fields.
		/// </summary>
		public string BlockPercentageText { get; set; }
		
		public string CivilizationPercentageText { get; set; }

        public string DistancePercentageText { get; set; }

        public string ProjectsPercentageText { get; set; }

        public string OwnerPercentageText { get; set; }

        public string RelationsPercentageText { get; set; }
		
		public string OwnStockPercentageText { get; set; }
		
		void Awake()
		{
			missingApTooltip.CurrentMemberView = this;
			attractionTooltipSlider.CurrentMemberView = this;
			influenceTooltipSlider.CurrentMemberView = this;
			gdpTooltipSlider.CurrentMemberView = this;
		}
		
		public void LoadMember() 
		{
			
			// Without both a member and its player, nothing is refreshed and the widgets keep
			// their old contents.
			if (CurrentMember != null && CurrentMember.PlayerMember != null) 
			{
				var lManager = LanguageManager.Instance;
				var country = CurrentMember.PlayerMember.Country;
				countryNameLabel.text = country.interialName;
				flagTexture.sprite = country.flagSprite;
				gdpIncomeLabel.text = Mathf.FloorToInt(CurrentMember.IncomeFromMember).ToString();
				
				// Participation is clamped to 0..1 for the fill. The colour runs from red at 0 to
				// green at 1, so 0.5 gives an even red-green mix.
				float sliderValue = Mathf.Clamp01(CurrentMember.GlobalParticipationPercentage);
				attractionFactorSlider.fillAmount = sliderValue;
				attractionFactorSlider.color = Color.Lerp(Color.red, Color.green, sliderValue);

                StockExchangeAttractionContainer attractionContainer = CurrentMember.AttractionFactorContainer;
                // Sums four scaled attraction sources and divides by their maximum, e.g. 0.3 out
                // of 0.6 fills half the bar. The ratio is used unclamped for both fill and colour.
                float attractionFactorProgress = attractionContainer.ScaledPercentageDistance + attractionContainer.ScaledPercentageRelations + attractionContainer.ScaledPercentageSameBlock + attractionContainer.ScaledPercentageSameCiv;
                float attractionFactorSourcesSliderValue = attractionFactorProgress / attractionContainer.ScaledPercentageMax;
				attractionFactorSourcesSlider.fillAmount = attractionFactorSourcesSliderValue;
				attractionFactorSourcesSlider.color = Color.Lerp(Color.red, Color.green, attractionFactorSourcesSliderValue);
				
				BlockPercentageText = lManager.GetValue(blockPercentageKey);
				CivilizationPercentageText = lManager.GetValue(civilizationPercentageKey);
                DistancePercentageText = lManager.GetValue(distancePercentageKey);
				ProjectsPercentageText = lManager.GetValue(projectsPercentageKey);
                OwnerPercentageText = lManager.GetValue(ownerPercentageKey);
				RelationsPercentageText = lManager.GetValue(relationsPercentageKey);
                OwnStockPercentageText = lManager.GetValue(ownStockPercentageKey);
				
				// Syncs the rating icons and decides whether the upgrade button and rating area
				// are visible.
				UpdateRating();
				
				StockExchangeManager manager = CurrentMember.CurrentStockExchange.StockManager;
				
				Color sliderColor = Color.red;
	            // CheckGdpSlider returns the fill value and writes the bar colour through the out
	            // parameter, using the exchange manager's lowest and top GDP limit flags.
	            float gdpSlider = CurrentMember.PlayerMember.Economy.GDP.CheckGdpSlider(out sliderColor, manager.IgnoreLowestGDPLimit, manager.IgnoreTopGdpLimit);
	            gdpOnWorldSlider.color = sliderColor;
	            gdpOnWorldSlider.fillAmount = gdpSlider;
	            
	            // Only non-human members get the remove button, and SetActive is called only when
	            // the state actually changes.
	            bool removeUserActive = !CurrentMember.PlayerMember.IsHumanPlayer;
	            if(removeUserButton.activeSelf != removeUserActive)
	            {
	            	removeUserButton.SetActive(removeUserActive);
	            }

		        missingApTooltip.UpdateMe();
			}
		}
		
		public void MemberClick() 
		{
			// A context locker that exists but is not active swallows the click.
			if (ContextLocker != null && !ContextLocker.CheckIfActive()) {
				return;
			}
			
			// The exchange owner's own row never offers removal.
			if (CurrentMember != null && CurrentMember.PlayerMember != CurrentMember.CurrentStockExchange.Owner) 
			{
				LanguageManager lManager = LanguageManager.Instance;
				string title = lManager.GetValue(removeMemberTitleKey);
				string description = lManager.GetValue(removeMemberKey);
				description = string.Format(description, CurrentMember.PlayerMember.Country.interialName);

                UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(ConfirmRemoval, HidePopup, title, string.Format(description, CurrentMember.PlayerMember.Country.interialName), UiPopupSetupManager.PopupType.stockMemberOut, true, null);
			}
		}
		
		public void ClickOnFlag()
		{
			var cSelector = GlobalManager.Instance.camSelector;
			// Centres the camera on the member's capital province, but only when a camera selector
			// and a member with a player exist.
			if(cSelector != null && CurrentMember != null && CurrentMember.PlayerMember != null)
			{
				cSelector.SetTarget(CurrentMember.PlayerMember.CapialProvince.Pos);
			}
		}

		public override string ToString() {
			if (CurrentMember != null) {
				// Debug text: country name plus income scaled by
				// percentageVisualisationMultiplier.
				return string.Format("{0} : GDP {1}", CurrentMember.PlayerMember.Country.interialName, CurrentMember.IncomeFromMember * percentageVisualisationMultiplier);
			} else {
				return string.Format("[MemberSlotView: CurrentMember={0}]", CurrentMember);
			}
		}
		
		public void UpgradeMember()
		{
			// The upgrade popup opens only when the exchange has the resources for it; degrading
			// has no such check.
			if (CurrentMember.CurrentStockExchange.HaveResourcesToUpgrade()) {
				ShowPopup(upgradeMemberKey, ConfirmUpgrade);
			}
		}
		
		public void DegradeMember()
		{
			ShowPopup(degradeMemberKey, ConfirmDegrade);
		}
		
		protected void UpdateRating()
		{
			if (CurrentMember == null || gameObject == null) {
				return;
			}
			
			// A positive difference creates icons and a negative one destroys them from the end.
			// For example, level 3 with 1 icon creates 2, and level 1 with 3 icons removes 2.
			int viewDiff = CurrentMember.UpgradeLevel - ratingList.Count;
			if (viewDiff > 0) {
				CreateRatingViews(viewDiff);
			} else if (viewDiff < 0) {
				RemoveRaitingViews(-viewDiff);
			}
			
			var stock = CurrentMember.CurrentStockExchange;
			// The owner's row hides the rating and upgrade button. Other rows show the upgrade
			// button only while CanBeUpgraded allows it.
			bool isNotOwner = CurrentMember.PlayerMember != stock.Owner;
			upgradeButton.gameObject.SetActive(isNotOwner && CurrentMember.CanBeUpgraded());
			ratingRoot.SetActive(isNotOwner);
		}
		
		/// <summary>
		/// Builds the upgrade or degrade popup. The AP figures come from the exchange owner's
		/// action points and the manager's upgrade cost.
		/// </summary>
		void ShowPopup(string text, Action confirmAction)
		{
			var stock = CurrentMember.CurrentStockExchange;
			var owner = stock.Owner;
			var availableAp = owner.ActionPoints.ParameterValue;
			var apToUpgrade = stock.StockManager.ActionPointsToUpgradeMember;
			
			string popupText = GetPopupText(text);
			string secondaryPopupText = string.Empty;
			// Delegate equality matches only this instance's ConfirmUpgrade, so only the upgrade
			// popup gets the AP line.
			if (confirmAction == ConfirmUpgrade) {
				secondaryPopupText = LanguageManager.Instance.GetValue(missingAPKey);
				// Available AP is clamped to 0..cost. With a cost of 5, 7 available shows "5" and
				// "5", while -2 shows "0".
				int availableApText = Mathf.Clamp(availableAp, 0, apToUpgrade);
				secondaryPopupText = string.Format(secondaryPopupText, availableApText.ToString(), apToUpgrade.ToString());
			}
			UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(confirmAction, HidePopup, popupText, secondaryPopupText, UiPopupSetupManager.PopupType.stockMemberBonus, true, null);
		}
		
		void CreateRatingViews(int count)
		{
			for (int i = 0; i < count; i++) {							
				// Each icon is parented under ratingObject with its scale reset to one so it
				// matches the layout.
				var ratingObj = GameObject.Instantiate(ratingIcon);
				ratingObj.transform.SetParent(ratingObject.transform);
				ratingObj.transform.localScale = Vector3.one;
				ratingList.Add(ratingObj);
			}
		}
		
		void RemoveRaitingViews(int count)
		{
			int removedCount = 0;
			
			// Walks from the end so RemoveAt keeps the unvisited indices valid. Entries that are
			// already null still count toward count.
			for (int i = ratingList.Count - 1; i >= 0; i--) {			
				if (removedCount >= count) {
					break;
				}
				
				var ratingObject = ratingList[i];
				if (ratingObject != null) {
					GameObject.Destroy(ratingObject);					
				}
				ratingList.RemoveAt(i);
				removedCount++;
			}
		}
		
		/// <summary>
		/// Formats the localized text with the member's country name, or with an empty name when
		/// there is no member or player.
		/// </summary>
		string GetPopupText(string textKey)
		{
			LanguageManager lManager = LanguageManager.Instance;
			
			string popupText = lManager.GetValue(textKey);
			string memberName = string.Empty;
			if (CurrentMember != null && CurrentMember.PlayerMember != null) {
				memberName = CurrentMember.PlayerMember.Country.interialName;
			}
			popupText = string.Format(popupText, memberName);
			return popupText;
		}
		
		void ConfirmRemoval()
		{
			if (CurrentMember != null) {
				CurrentMember.CurrentStockExchange.RemoveMember(CurrentMember.PlayerMember, false);
			}
			HidePopup();
		}
		
		void ConfirmUpgrade()
		{
			// Reloads after the change so the rating icons and buttons reflect the new upgrade
			// level.
			CurrentMember.CurrentStockExchange.UpgradeMemberAttraction(CurrentMember.PlayerMember, true);
			LoadMember();
			HidePopup();
		}
		
		void ConfirmDegrade()
		{
			CurrentMember.CurrentStockExchange.DegradeMemberAttraction(CurrentMember.PlayerMember, true);
			LoadMember();
			HidePopup();
		}
		
		/// <summary>
		/// Used as the No callback and after each confirm; its body is empty, so calling it has no
		/// effect.
		/// </summary>
		void HidePopup()
		{
		}
	}
