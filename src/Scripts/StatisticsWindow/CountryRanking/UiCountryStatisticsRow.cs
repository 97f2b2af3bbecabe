/*
 * Shows one country player as a numbered ranking row covering score, net money, provinces, GDP,
 * army power, transport unit count, population, localized political system and warmonger value.
 * The human player's row is highlighted yellow. Loading an element looks up the transport unit
 * once, stores the player and redraws. Clicking moves the camera to the player's capital and hides
 * the statistics window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UiCountryStatisticsRow : UiScrollingElement<GlobalPlayer>
{
	[SerializeField] private Text nameLabel;
	[SerializeField] private Text scoreLabel;
	[SerializeField] private Text moneyLabel;
	[SerializeField] private Text provincesLabel;
	[SerializeField] private Text gdpLabel;
	[SerializeField] private Text armyPowerLabel;
	[SerializeField] private Text transportPowerLabel;
	[SerializeField] private Text populationLabel;
	[SerializeField] private Text politicSystemLabel;
	[SerializeField] private Text warmongerLabel;
	[SerializeField] private Image playerSpecificColorField;

    public GlobalPlayer CurrentPlayer { get; private set; }

    public LanguageManager CurrentLanguage { get; private set; }


    /// <summary>
    /// Each row keeps its own cache of the first transport unit in the game data; it stays null if
    /// no unit is flagged.
    /// </summary>
    private MilitaryUnit TransportMilitaryUnit {get; set;}

    protected override void Awake()
    {
        base.Awake();

        // Cached once so that Reload can localize the political system name.
        CurrentLanguage = LanguageManager.Instance;
    }

    public override void LoadElement(GlobalPlayer newElement)
	{
		base.LoadElement(newElement);

		// Looked up before Reload so that the transport column is filled on the first draw.
		FindMilitaryTransportUnit();

        CurrentPlayer = newElement;
		Reload();
	}

    public override void ClickOn()
	{
		if (CurrElement != null)
		{
			var camController = GlobalManager.Instance.camSelector;
            // Players without a capital province do not react to clicks, and the window stays
            // open.
            if (camController != null && CurrElement.CapialProvince != null)
			{
                camController.SetTarget(CurrElement.CapialProvince.Pos);
				UnityUiRoot.Instance.WindowStatistics.HideWindow();
			}
		}
	}

	public override void Reload()
	{
        if (CurrentPlayer == null)
        {
            return;
        }

        nameLabel.text = $"{(Index + 1).ToString()}. {CurrentPlayer.Country.interialName}";
        scoreLabel.text = CurrentPlayer.ScorePoints.ParameterValue.ToString();
        // Net money is money minus debt, matching the list's money sort.
        moneyLabel.text = (CurrentPlayer.Economy.Money.ParameterValue - CurrentPlayer.Economy.Debt.ParameterValue).ToString();
        provincesLabel.text = CurrentPlayer.Provinces.Count.ToString();
        gdpLabel.text = CurrentPlayer.Economy.GDP.ParameterValue.ToString();
        armyPowerLabel.text = CurrentPlayer.Army.ArmyPower.ParameterValue.ToString();
		// Without a transport unit, the label keeps whatever text it had, possibly from a
		// previously loaded player.
		if (TransportMilitaryUnit != null)
		{
        	transportPowerLabel.text = CurrentPlayer.Army.GetUnitNumber(TransportMilitaryUnit).ToString();
		}
        populationLabel.text = CurrentPlayer.Population.ParameterValue.ToString();
        politicSystemLabel.text = CurrentLanguage.GetValue(CurrentPlayer.PoliticSystem.localzationKey);
        warmongerLabel.text = CurrentPlayer.BadBoy.ParameterValue.ToString();

        // The color is set in both branches, so a reused row does not keep the human player's
        // highlight.
        if (CurrentPlayer.IsHumanPlayer)
        {
            playerSpecificColorField.color = Color.yellow;
        }
        else
        {
            playerSpecificColorField.color = Color.white;
        }
	}

    private void FindMilitaryTransportUnit()
	{
		if (TransportMilitaryUnit == null)
		{
            GlobalManager gManager = GlobalManager.Instance;
            var units = gManager.Data.units;
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].isTransportUnit)
                {
                    TransportMilitaryUnit = units[i];
                    break;
                }
            }
		}
	}
}
