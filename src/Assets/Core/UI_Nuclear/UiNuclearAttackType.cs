/*
 * Shows one nuclear attack option: its name, description, success probability, warmonger points
 * and warhead cost, plus base-chance and opponent-defence modifier lines. The attack button is
 * enabled only when the attacker's warhead stock covers the cost. Setting CurrentAttack redraws
 * the view, and so does any project change of the human player. ActivateAttack opens a pausing
 * yes/no popup whose confirm callback plays a sound and starts preparation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearAttackType : UiBasicView
{
	[SerializeField]
	private Text nameLabel;

	[SerializeField]
	private Text descriptionLabel;

	[SerializeField]
	private Text probabilityLabel;

	[SerializeField]
	private Text warmongerLabel;

	[SerializeField]
	private Image attackIcon;

	[SerializeField]
	private Text warheadsLabel;

	[SerializeField]
	private Button attackButton;

	[SerializeField]
	private Color normalTextColor;

	[SerializeField]
	private Color missingTextColor;

	[Space]
	[SerializeField]
	private UiParameterIconBar attackChanceModBar;

	[SerializeField]
	private UiIconBarModificator attackBaseChance;

	[SerializeField]
	private UiIconBarModificator opnentDefendChance;

	/// <summary>
	/// effectName is filled in Start and defenceName only in ActivateAttack; until then defenceName
	/// is null and its line shows only the number.
	/// </summary>
	private string effectName;

	private string defenceName;

	private NuclearAttackBase currentAttack;

	[SerializeField]
	private Slider preparationSlider;

	[SerializeField]
	private float percentageMultiplier = 100f;

	[SerializeField]
	private string floatFormat = "F0";

	[SerializeField]
	private string probabilityTextKey = "Success probability: {0}%";

	[SerializeField]
	private string warmongerTextKey = "Warmonger points: {0}";

	[SerializeField]
	private string popupText = "NUCLEAR_ATTACK_CONFIRM_POPUP";

	[SerializeField]
	private string percentageFormat = "{0}%";

	/// <summary>
	/// The setter redraws immediately, so assigning an attack is enough to refresh the view.
	/// </summary>
	public NuclearAttackBase CurrentAttack
	{
		get
		{
			return currentAttack;
		}
		set
		{
			currentAttack = value;
			UpdateView();
		}
	}

	private string SuccesText { get; set; }

	private string WarmongerPointsText { get; set; }

	private GlobalPlayer HumanPlayer { get; set; }

	/// <summary>
	/// The popup text formats {0} with the attack name and {1} with the target's raw interialName.
	/// The game pauses while the popup is open, and declining does nothing.
	/// </summary>
	public void ActivateAttack()
	{
		if (CurrentAttack == null)
		{
			return;
		}
		LanguageManager instance = LanguageManager.Instance;
		string interialName = CurrentAttack.TargetPlayer.Country.interialName;
		string value = instance.GetValue(popupText);
		value = string.Format(value, CurrentAttack.AttackName, interialName);
		defenceName = LanguageManager.Instance.GetValue("NUCLEAR_DEFENCE_MOD");
		UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(ConfirmAttack, null, CurrentAttack.AttackName, value, UiPopupSetupManager.PopupType.nukeThem, pauseGame: true, CurrentAttack.NuclearAttackSprite);
	}

	/// <summary>
	/// Probability is multiplied and formatted with F0: 0.456 gives "46%". The warmonger label
	/// shows the bare number.
	/// </summary>
	public void UpdateView()
	{
		if (CurrentAttack == null)
		{
			return;
		}
		LanguageManager instance = LanguageManager.Instance;
		SuccesText = instance.GetValue(probabilityTextKey);
		WarmongerPointsText = instance.GetValue(warmongerTextKey);
		nameLabel.text = CurrentAttack.AttackName;
		descriptionLabel.text = CurrentAttack.GetDescriptionText();
		probabilityLabel.text = string.Format(percentageFormat, (CurrentAttack.GetSuccessProbability() * percentageMultiplier).ToString(floatFormat));
		warmongerLabel.text = CurrentAttack.GetWarmongerPoints().ToString();
		int warheadsNumber = CurrentAttack.GetWarheadsNumber();
		warheadsLabel.text = warheadsNumber.ToString();
		PlayerNuclearPotential nuclearPotential = CurrentAttack.AttackerPlayer.NuclearPotential;
		attackIcon.sprite = CurrentAttack.NuclearAttackSprite;
		// The stock must be at least the cost. With 3 held and 2 needed the button is enabled;
		// with 1 held it is disabled and the count turns missingTextColor.
		bool interactable = nuclearPotential.WarheadsNumber >= warheadsNumber;
		attackButton.interactable = interactable;
		Color color = (interactable ? normalTextColor : missingTextColor);
		warheadsLabel.color = color;
		attackChanceModBar.UpdateMe();
		string text = $"{(CurrentAttack.BaseSuccessProbability * percentageMultiplier).ToString(floatFormat)}%";
		attackBaseChance.Clear();
		attackBaseChance.AddLine($"{effectName} {text}");
		// The defence modifier is negated so it reads as a reduction: 0.15 becomes -0.15 and is
		// shown as "-15". A zero modifier hides the line.
		float num = CurrentAttack.GetPlayer(CurrentAttack.TargetPlayer).NuclearPotential.DefenceProbabilityModifier * -1f;
		if (num != 0f)
		{
			opnentDefendChance.gameObject.SetActive(value: true);
			opnentDefendChance.Clear();
			opnentDefendChance.AddLine($"{defenceName} {(num * percentageMultiplier).ToString(floatFormat)}");
		}
		else
		{
			opnentDefendChance.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Checks CurrentAttack again, since the popup may be answered after the attack was cleared;
	/// the sound plays only if a sound manager exists.
	/// </summary>
	private void ConfirmAttack()
	{
		if (CurrentAttack != null)
		{
			SoundsManager soundManager = GlobalManager.Instance.SoundManager;
			if (soundManager != null)
			{
				soundManager.PlaySound(soundManager.NuclearAttackButtonSound);
			}
			CurrentAttack.StartPreparation();
		}
	}

	/// <summary>
	/// HumanPlayer is stored so that OnDestroy can detach the project handler from the same player.
	/// </summary>
	private void Start()
	{
		HumanPlayer = GlobalManager.Instance.Player;
		HumanPlayer.Programs.OnProjectChange += OnProjectStateChange;
		attackChanceModBar.ExtraVisibleIcons = 1;
		effectName = LanguageManager.Instance.GetValue("BASE");
	}

	private void OnDestroy()
	{
		if (HumanPlayer != null)
		{
			HumanPlayer.Programs.OnProjectChange -= OnProjectStateChange;
		}
	}

	private void OnProjectStateChange(Project project)
	{
		UpdateView();
	}
}
