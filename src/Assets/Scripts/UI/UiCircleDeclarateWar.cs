using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// UI circle declarate war.
/// 
/// Representa el boton del circulo que representarl la declaracion de guerra a un pais.
/// </summary>
public class UiCircleDeclarateWar : UiCircleMenuButton
{
	// Vars
	[SerializeField]
	private string relationKey;
	[SerializeField]
	private string noResolutionKey;
    [SerializeField]
    private string noCoreProvinceKey;

    [SerializeField]
    private Sprite relationIcon;
    [SerializeField]
    private Sprite noResolutionIcon;
    [SerializeField]
    private Sprite noCoreProvinceIcon;

	// Métodos
	protected override void Awake()
	{
		base.Awake();
		
		UnityUiRoot.Instance.CircleDeclarateWarWindow = this;
	}

	/// <summary>
	/// Lanza la ventana de declaracion de guerra.
	/// </summary>
	public override void ButtonAction()
	{
		base.ButtonAction();
		
		if (IsForceDisabled)
		{
			return;
		}
		
		// Comprobamos si tenemos que te puedes hacer la guerra
		WarManager currWar = CurrentGlobalManager.war;
		
		if (IsPlayerSelected)
		{
			War tmpWar = currWar.CountriesIsInWar(Player, SelectedPlayer);
			if (tmpWar == null)
				currWar.ShowDeclarateWarWindow(Player, SelectedPlayer);
			
			CurrentMenu.HideMenu();
		}
	}
	
	protected override void UpdateButtonState()
	{
		// no te puedes autodeclarar la guerra
		if (SelectedProvince != null)
		{
			if (Player.Provinces.Find(obj => obj.Prov.id == SelectedProvince.PlayerProv.Prov.id && obj.Owner == Player) != null)
			{
				ShowInMenu = false;
				return;
			}
		}
		
		if (IsPlayerSelected)
        {
            Block memberBlock = Player.MemberOfBlock;
            if (memberBlock != null && memberBlock.PlayersInBlock.Contains(SelectedPlayer))
            {
                ShowInMenu = false;
                return;
            }

			// Miramos si podemos declarar la guerra y el boton no esta ya pulsado
			War currWar = CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
			
			// Comprobamos que podamos hacer la guerra y enseñamos u ocultamos la opcion de declarar la guerra
			IsEnabled = CurrentGlobalManager.war.CountryCanDeclarateWarToOther(Player, SelectedPlayer, false);
			ShowInMenu = currWar == null;
		}
	}
	
	protected override void UpdateButtonTooltip()
	{
		// Obtenemos el sistema politico del jugador
		PoliticSystem psystem = Player.PoliticSystem;
        LanguageManager langManager = LanguageManager.Instance;
		WarManager currWar = GlobalManager.Instance.war;
		
		// Configuramos el tooltip de este boton
		if (ShowInMenu && !IsEnabled)
		{
            // Comprobamos si podemos hacer la  guerra, ya que tenemos el boton habilitado
            if (Player != null && SelectedPlayer != null)
            {
                CanDeclarateWarTooltip(CurrTooltip, currWar, psystem, Player, SelectedPlayer);
            }
        }
	}
    
	public void CanDeclarateWarTooltip(UiTooltip tooltip, WarManager currWar, PoliticSystem psystem, GlobalPlayer attackPlayer, GlobalPlayer targetPlayer)
	{
		LanguageManager langManager = LanguageManager.Instance;
		
		// Comprobamos cada accion por separado
		bool requiredJustification = psystem.warRequireCasusBelli && !currWar.CountryHaveCoreProvince(attackPlayer, targetPlayer);
		bool requiredUe = psystem.warRequireUeResolution && !currWar.CountryHaveUNResolution(attackPlayer, targetPlayer);

        if (requiredUe && requiredJustification)
        {
			tooltip.AddLine(string.Format("{0}", langManager.GetValue(noResolutionKey)), noResolutionIcon, true);
			tooltip.AddLine(string.Format("{0}", langManager.GetValue(noCoreProvinceKey)), noCoreProvinceIcon, true);
		}
		
		if (!currWar.CountryHaveNegativeRelation(attackPlayer, targetPlayer))
		{
			float currRelation = GlobalManager.Instance.relations.GetPlayerRelation(attackPlayer, targetPlayer);
			tooltip.AddLine(string.Format("{0} {1} / {2}", langManager.GetValue(relationKey), currRelation.ToString("F0"), psystem.warRqNegativeRelationVal.ToString("F0")), relationIcon, true);
		}
	}
}
