using UnityEngine;

/// <summary>
/// UI Circle Diplomacy menu.
/// 
/// Representa los botones del menu de interaccion diplomatica.
/// </summary>
public class UICircleDiplomacyMenu : UiCircleOpenOtherMenu {

	/// <summary>
	/// Actualizamos el estado del boton
	/// </summary>
	protected override void UpdateButtonState()
	{
		if (IsPlayerSelected)
		{
			War currWar = CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
			ShowInMenu = currWar == null;
		}
	}
}
