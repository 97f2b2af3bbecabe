/*
 * Fills a result window for one finished nuclear attack and then shows it. The title and the focus
 * button depend on success, the icon and name come from the attack, and both players get a flag
 * and name. Two effect tables follow, and the environment damage is shown as a percentage. The
 * target is remembered so that ScrollToTarget can later move the camera to its capital. OnSpawn
 * registers the window as the UI root's NuclearAttackResultWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearAttackResultWindow : UiBaseWindow
{
	[SerializeField]
	private Text windowTitleText;

	[SerializeField]
	private Button focusButton;

	[Header("Attack settings")]
	[SerializeField]
	private Image attackIcon;

	[SerializeField]
	private Text attackName;

	[Header("Attacker settings")]
	[SerializeField]
	private Image attackerFlag;

	[SerializeField]
	private Text attackerName;

	[SerializeField]
	private Text attackerResult;

	[Header("Target settings")]
	[SerializeField]
	private Image targetFlag;

	[SerializeField]
	private Text targetName;

	[SerializeField]
	private Text targetResult;

	[Header("Environment settings")]
	[SerializeField]
	private Text environmentResults;

	[Header("Effects attacker fields")]
	[SerializeField]
	private GameObject attackerEffectsRoot;

	[SerializeField]
	private EffectRow[] attackerEffects;

	[Header("Effects defender fields")]
	[SerializeField]
	private GameObject defenderEffectsRoot;

	[SerializeField]
	private EffectRow[] defenderEffects;

	/// <summary>
	/// Written by ShowWindow and read by ScrollToTarget.
	/// </summary>
	private GlobalPlayer tagetPlayer;

	/// <summary>
	/// Environment damage is multiplied by this and formatted with percentageAccuracy: 0.1234 gives
	/// 12.34, shown as "12.34%".
	/// </summary>
	[SerializeField]
	private float percentageMultiplier = 100f;

	[SerializeField]
	private string percentageValueFormat = "{0}%";

	[SerializeField]
	private string percentageAccuracy = "F2";

	[SerializeField]
	private string successfulAttackKey = "NUCLEAR_ATTACK_SUCCESSFUL";

	[SerializeField]
	private string failAttackKey = "NUCLEAR_ATTACK_FAIL";

	/// <summary>
	/// The focus button appears only on success. The attacker table receives a single value, the
	/// warmonger points, in its first row, while the defender table takes effectValues row by row.
	/// </summary>
	public void ShowWindow(GlobalPlayer attacker, GlobalPlayer target, int attackerWarmonger, float environmentDamage, NuclearAttackBase nuclearAttack, bool wasSuccessful, List<string> effectValues)
	{
		LanguageManager instance = LanguageManager.Instance;
		tagetPlayer = target;
		if (wasSuccessful)
		{
			windowTitleText.text = instance.GetValue(successfulAttackKey);
			focusButton.gameObject.SetActive(value: true);
		}
		else
		{
			windowTitleText.text = instance.GetValue(failAttackKey);
			focusButton.gameObject.SetActive(value: false);
		}
		attackIcon.sprite = nuclearAttack.NuclearAttackSprite;
		attackName.text = nuclearAttack.AttackName;
		SetPlayerValues(attacker, attackerFlag, attackerName);
		SetPlayerValues(target, targetFlag, targetName);
		SetAttackerEffects(attackerEffectsRoot, attackerEffects, nuclearAttack.AttackeEffects, attackerWarmonger);
		// Because effectValues is passed, this 0 is ignored; if the list is null, the first
		// defender row shows 0.
		SetAttackerEffects(defenderEffectsRoot, defenderEffects, nuclearAttack.TargetEffects, 0, effectValues);
		float num = environmentDamage * percentageMultiplier;
		environmentResults.text = string.Format(percentageValueFormat, num.ToString(percentageAccuracy));
		Show();
	}

	public override void OnSpawn()
	{
		UnityUiRoot.Instance.NuclearAttackResultWindow = this;
	}

	/// <summary>
	/// Pairs slot row i with effect i and hides rows that have no effect. Without effectValues only
	/// row 0 gets a value, firstValue. With effectValues, rows past its count are hidden. Example:
	/// 3 slots, 2 effects and values ["5","7"] show rows 0 and 1, hide row 2, and keep root
	/// visible. Root hides when no row received a value.
	/// </summary>
	private void SetAttackerEffects(GameObject root, EffectRow[] slotList, NuclearAttackBase.EffectDescription[] effectList, int firstValue, List<string> effectValues = null)
	{
		LanguageManager instance = LanguageManager.Instance;
		int num = 0;
		int num2 = 0;
		EffectRow[] array = slotList;
		foreach (EffectRow effectRow in array)
		{
			if (num2 < effectList.Length)
			{
				effectRow.root.SetActive(value: true);
				effectRow.effectIcon.sprite = effectList[num2].icon;
				effectRow.effectName.text = instance.GetValue(effectList[num2].nameKey);
				if (effectValues == null)
				{
					if (num2 == 0)
					{
						effectRow.effectValue.text = firstValue.ToString();
						num++;
					}
				}
				else if (num2 < effectValues.Count)
				{
					effectRow.effectValue.text = effectValues[num2];
					num++;
				}
				else
				{
					effectRow.root.SetActive(value: false);
				}
			}
			else
			{
				effectRow.root.SetActive(value: false);
			}
			num2++;
		}
		if (num == 0)
		{
			root.SetActive(value: false);
		}
		else
		{
			root.SetActive(value: true);
		}
	}

	/// <summary>
	/// Hides the window first, then centres the camera on the target's capital only when the
	/// target, its capital and the camera are all present.
	/// </summary>
	public void ScrollToTarget()
	{
		HideWindow();
		if (tagetPlayer != null && tagetPlayer.CapialProvince != null)
		{
			CameraController camSelector = GlobalManager.Instance.camSelector;
			if (camSelector != null)
			{
				camSelector.SetTarget(tagetPlayer.CapialProvince.Pos);
			}
		}
	}

	private void SetPlayerValues(GlobalPlayer player, Image flagImage, Text nameLabel)
	{
		// The country name is shown as is here, without going through localization.
		flagImage.sprite = player.Country.flagSprite;
		nameLabel.text = player.Country.interialName;
	}

	/// <summary>
	/// One inspector-configured effect row: its root toggles visibility and the other fields take
	/// the icon, name and value.
	/// </summary>
	[System.Serializable]
	public class EffectRow
	{
		public GameObject root;

		public Image effectIcon;

		public Text effectName;

		public Text effectValue;
	}
}
