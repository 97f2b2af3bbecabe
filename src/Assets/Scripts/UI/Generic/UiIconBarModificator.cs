/*
 * Shows one modifier as an icon and builds its tooltip from a title and a reusable list of lines.
 * Callers call Clear, then AddTitle and AddLine, and SetupTooltip later copies only the lines
 * written since the last Clear into the tooltip. On mobile a separate text slot shows the value
 * from the last two-argument AddLine, and UpdateMe refreshes that slot. Start removes any
 * click-sound component and, on mobile, mirrors the flag image vertically.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiIconBarModificator : UiBasicView {

    //--Type of modifier, 
    public Modifiers.Type modType;
    public Image icon;

    public string tooltipTitleText;
    public string tooltipText;

    public Image flagImage;

    [Space]
    [SerializeField]
    private GameObject valuesPlaceForMobile;
    [SerializeField]
    private Text valesForMobileText;
    private string valueForMobile;
    private int linesNr = 0;
    
    List<string> lines = new List<string>();
    string title = string.Empty;
    

    public string ValueForMobile {
        get {
            return valueForMobile;
        }
        set {
            this.valueForMobile = value;
        }
    }


    void Start()
    {
        var soundsAdded = this.GetComponent<SoundOnClickableElemment>();
        if (soundsAdded != null)
            Destroy(soundsAdded);

        if (valuesPlaceForMobile != null)
        {
			this.valuesPlaceForMobile.SetActive(GlobalManager.Instance.IsRunningOnMobile());
        }

		// Mirrors the flag's anchored y around its anchor, so y = 12 becomes -12; this runs once,
		// in Start.
		if (GlobalManager.Instance.IsRunningOnMobile() && this.flagImage != null) {
			RectTransform flagTransform = this.flagImage.GetComponent<RectTransform>();
			if (flagTransform != null) {
				Vector2 anchoredPos = flagTransform.anchoredPosition;
				anchoredPos.y *= -1f;
				flagTransform.anchoredPosition = anchoredPos;
			}
		}
    }

    public override void UpdateMe()
    {
       this.UpdateMobileValue(false);
    }

    public void UpdateMobileValue(bool force)
    {
		// Refreshes when forced, when the slot is already shown, or on mobile.
		if (this.valuesPlaceForMobile != null && (force || this.valuesPlaceForMobile.activeSelf || GlobalManager.Instance.IsRunningOnMobile())) {
			if (this.valueForMobile != this.valesForMobileText.text) {
				this.valesForMobileText.text = this.valueForMobile;
			}
			// A null or empty value hides the slot, while a non-empty one shows it only on mobile,
			// so elsewhere a shown slot keeps its state.
			if (string.IsNullOrEmpty(valueForMobile))
			{
				this.valuesPlaceForMobile.gameObject.SetActive(false);
			}
			else if (GlobalManager.Instance.IsRunningOnMobile())
			{
				this.valuesPlaceForMobile.gameObject.SetActive(true);
			}                        
		}
    }
    
    /// <summary>
    /// Keeps the list entries and resets only the count of used lines, so later AddLine calls
    /// overwrite old entries instead of growing the list.
    /// </summary>
    public void Clear()
    {
        linesNr = 0;
        title = string.Empty;
    }

    public void AddTitle(string text)
    {
        title = text;
    }

    public void AddLine(string txt)
    {
		// linesNr is the next slot to fill: after three lines and a Clear, the next two calls
		// overwrite entries 0 and 1 and linesNr becomes 2.
		if (linesNr < this.lines.Count) {
			this.lines [linesNr] = txt;
		} else {
			this.lines.Add (txt);
		}
		++linesNr;
    }

    public void AddLine(string txt, string value)
    {
		// Joins label and value with a space, so ("Tax", "+5%") gives "Tax +5%", and keeps the
		// value for the mobile slot.
		this.AddLine(string.Format("{0} {1}", txt, value));
        valueForMobile = value;

    }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(title, null);

		// Entries at or above linesNr are left over from before the last Clear and stay hidden.
		for (int i = 0; i < linesNr && i < this.lines.Count; i++)
        {
            CurrTooltip.AddLine(this.lines[i], null, false);
        }

        return true;
    }

    

}
