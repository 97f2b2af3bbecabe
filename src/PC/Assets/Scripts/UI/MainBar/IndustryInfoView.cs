/*
 * Builds, once in Start, the tooltip for the industry level chosen by industryType. It starts with
 * a requirements heading listing the natural resources the global player needs and the minimum
 * HDI. An effects heading then follows with GDP growth and action point bonuses as whole
 * percentages. Nothing refreshes the text later, so values that change after Start are not
 * reflected.
 */
using UnityEngine;

public class IndustryInfoView : MonoBehaviour
{
	[SerializeField]
	IndustryLevel.Type industryType;
	
	TooltipsDescription tooltip;
	
	[SerializeField]
	private int floatingPoint = 2;	
	
	private string FloatFormat
	{
		get { return "F" + floatingPoint.ToString(); }
	}
	
	#region ------------------------[ Methods ]--------------------------
	private void Start()
	{
		tooltip = GetComponent<TooltipsDescription>();
		
		IndustryLevel level = GlobalManager.Instance.economy.GetIndustryLevel(industryType);
		GuiSpecialCharacters symbols = GlobalManager.Instance.Data.specialCharacters;

		tooltip.SetText(LanguageManager.Instance.GetValue("REQUIERES"));
		
		string localKey = LanguageManager.Instance.GetValue("NATURAL_RESOURCES");
		// The required resources are computed for the global player, and "F0" rounds them to whole
		// numbers.
		tooltip.AddText(string.Format("{0} - {1}", localKey, level.GetRequiredResources(GlobalManager.Instance.Player).ToString("F0")), false);
		
		localKey = LanguageManager.Instance.GetValue("HUMAN_DEVELOP_INDEX");
		tooltip.AddText(string.Format("{0} - {1}", localKey, level.minimumHDILevel.ToString("F0")), false);
		
		tooltip.AddText(LanguageManager.Instance.GetValue("EFFECTS"), false);
		
		localKey = LanguageManager.Instance.GetValue("GDP_GROW");
		// A bonus of 0.15 shows as "15%".
		tooltip.AddText(string.Format("{0} - {1}%", localKey, (level.bonusToGdpGrow * 100).ToString("F0")), false);
		
		localKey = LanguageManager.Instance.GetValue("ACTION_POINTS");
		tooltip.AddText(string.Format("{0} - {1}%", localKey, (level.bonusToActionPoint * 100).ToString("F0")), false);
	}
	#endregion
}
