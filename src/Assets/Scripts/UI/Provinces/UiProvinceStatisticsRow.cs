/*
 * Fills one pooled table row from a province: numbered name, rounded GDP and population, culture,
 * score, unhappiness as a percentage, resources, and the owner's name and flag. The view sets
 * Index and then calls LoadElement, and re-enabling the row also reloads it. Clicking passes the
 * province's map position to the camera selector and hides the statistics window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiProvinceStatisticsRow : UiScrollingElement<PlayerProvince>
{
    [SerializeField]
    private Text nameLabel;

    [SerializeField]
    private Text gdpLabel;

    [SerializeField]
    private Text populationLabel;

    [SerializeField]
    private Text cultureLabel;

    [SerializeField]
    private Text scoreLabel;

    [SerializeField]
    private Text unhappyLabel;

    [SerializeField]
    private Text resourcesLabel;

    [SerializeField]
    private Image playerSpecificColorField;

    [SerializeField]
    private Text countryName;

    [SerializeField]
    private Image countryFlag;

    public PlayerProvince CurrentProvince { get; private set; }
    public LanguageManager CurrentLanguage { get; private set; }

    private GlobalManager globalMgr;

    public override void LoadElement(PlayerProvince newElement)
    {
        base.LoadElement(newElement);
        CurrentProvince = newElement;

        Reload();
    }

    public override void Reload()
    {
        if (CurrentProvince == null)
        {
            return;
        }
        // Index is zero-based, so the row at index 0 reads "1. " followed by the name.
        int rowPosition = Index + 1;

        nameLabel.text = string.Format("{0}. {1}", rowPosition.ToString(), CurrentProvince.Prov.interialName);

        gdpLabel.text = CurrentProvince.GDP.ToString("F0");

        populationLabel.text = CurrentProvince.Population.ToString("F0");

        cultureLabel.text = CurrentProvince.Prov.CurrentCulture.interialName;

        scoreLabel.text = CurrentProvince.Prov.scorePoints.ToString();

        // Shown as a percentage with one decimal, e.g. 0.256 becomes 25.6.
        unhappyLabel.text = (CurrentProvince.CurrentUnhappy * 100).ToString("F1");

        resourcesLabel.text = CurrentProvince.Resources.ToString();

        // Rows for the local player's provinces are yellow. Every row sets its colour explicitly
        // because rows are reused for other provinces.
        if (CurrentProvince.Owner == globalMgr.Player)
        {
            playerSpecificColorField.color = Color.yellow;
        }
        else
        {
            playerSpecificColorField.color = Color.white;
        }

        var owner = CurrentProvince.Owner;
        // The country name and flag are written only when the province has an owner.
        if (owner != null)
        {
            countryName.text = owner.Country.interialName;
            countryFlag.sprite = owner.Country.flagSprite;
        }
    }

    public override void ClickOn()
    {
        if (CurrElement != null)
        {
            var camController = GlobalManager.Instance.camSelector;

            // Does nothing without a camera selector or a map instance, and the window then stays
            // open.
            if (camController != null && CurrElement.InstanceOnMap != null)
            {
                camController.SetTarget(CurrElement.InstanceOnMap.Pos);
                UnityUiRoot.Instance.WindowStatistics.HideWindow();
            }
        }
    }

    private void OnEnable()
    {
        // Rows the view re-activates refresh here; before any province is loaded, Reload returns
        // early.
        Reload();
    }

    protected override void Awake()
    {
        base.Awake();

        CurrentLanguage = LanguageManager.Instance;

        globalMgr = GlobalManager.Instance;
    }
}
