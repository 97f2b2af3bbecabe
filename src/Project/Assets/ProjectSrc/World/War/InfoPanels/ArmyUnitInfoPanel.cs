/*
 * Shows a unit's total attack modifier each time the panel is enabled. It follows TheatreUnitsView
 * to the army owner's player and looks up that player's unit for UnitDefinition. The whole panel
 * is hidden when the unit is missing or its modifier is zero.
 */
using UnityEngine;

public class ArmyUnitInfoPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel additionalAttackLabel;

	[SerializeField]
	private string projectsAttackKey = "UNIT_PROJECT_ATTACK";

	public TheatreArmyView TheatreUnitsView { get; set; }

	public MilitaryUnit UnitDefinition { get; set; }

	private UILabel AdditionalAttackLabel => additionalAttackLabel;

	private void OnEnable()
	{
		FillContent();
	}

	private void FillContent()
	{
		if (CheckIfCanFillContent())
		{
			LanguageManager instance = LanguageManager.Instance;
			GlobalPlayer player = TheatreUnitsView.CurArmy.ArmyOwner.Player;
			Army army = player.Army;
			ArmyUnit unit = army.GetUnit(UnitDefinition);
			if (unit != null)
			{
				int totalAttackMod = unit.TotalAttackMod;
				bool flag = totalAttackMod != 0;
				base.gameObject.SetActive(flag);
				if (flag)
				{
					string text = instance.GetValue(projectsAttackKey);
					// Positive values get an explicit sign, e.g. 3 becomes "+3", while negatives
					// already carry "-" from ToString.
					string arg = ((totalAttackMod > 0) ? $"+{totalAttackMod}" : totalAttackMod.ToString());
					text = string.Format(text, arg);
					AdditionalAttackLabel.text = text;
				}
			}
			else
			{
				base.gameObject.SetActive(value: false);
			}
		}
	}

	private bool CheckIfCanFillContent()
	{
		return UnitDefinition != null && TheatreUnitsView != null && TheatreUnitsView.CurArmy != null && TheatreUnitsView.CurArmy.ArmyOwner != null && TheatreUnitsView.CurArmy.ArmyOwner.Player != null;
	}
}
