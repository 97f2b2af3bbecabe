/*
 * Runs a map mode in which a liberating player picks provinces to release as new countries.
 * ShowLiberationOptions switches the map view to the liberate context, registers this object with
 * the view and subscribes to camera province clicks. Each valid click toggles a province in the
 * selection and redraws the map. Confirm creates one country per selected province, then Clear
 * restores the earlier view and unsubscribes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ProvinceLiberation {
	private MapContextView mapContext;
	private List<PlayerProvince> selectedProvinces = new List<PlayerProvince>();	
	
	public List<PlayerProvince> SelectedProvinces {
		get { 
			return selectedProvinces; 
		}
		private set {
			selectedProvinces  = value;
		}
	}
	
	public GlobalPlayer Liberator {
		get;
		private set;
	}
	
	private CameraController CamSelector {
		get; set;
	}
	
	private MapContextView MapContext {
		get; set;
	}
	
	private MapContextView.ContexView PreviousContext {
		get; set;
	}
	
	private RelationManager WorldRelations {
		get; set;
	}
	
	public ProvinceLiberation () {
		CamSelector = GlobalManager.Instance.camSelector;
		MapContext = GlobalManager.Instance.WorldData.MapContextView;
		// The context shown at construction is kept so Clear can return to it.
		PreviousContext = MapContext.CurrentContex;
		WorldRelations = GlobalManager.Instance.relations;
	}
	
	
	public void Clear () {
		Liberator = null;
		SelectedProvinces.Clear ();
		MapContext.SetContext ( PreviousContext );
		// After restoring, the saved context falls back to POLITIC, so a later Clear on this
		// instance returns to POLITIC instead of the context captured at construction.
		PreviousContext = MapContextView.ContexView.POLITIC;
		MapContext.ProvinceLiberator = null;
		CamSelector.OnSelectProvince -= new CameraController.SelectMapProvince ( OnProvinceSelected );
	}
	
	public void ShowLiberationOptions ( GlobalPlayer liberator ) {
		Liberator = liberator;
		MapContext.SetContext ( MapContextView.ContexView.LIBERATE );
		MapContext.ProvinceLiberator = this;
		MapContext.DrawContext ();
		CamSelector.OnSelectProvince += new CameraController.SelectMapProvince (OnProvinceSelected);
	}
	
	public bool CheckIfProvinceCanBeSelected ( PlayerProvince provinceToCheck, bool onlyOwnerProvinces = true ) {
		// Capital provinces are never selectable, whoever owns them.
		if ( provinceToCheck == null || provinceToCheck.IsCapitalProvince ) {
			return false;
		}
		
		bool retVal = false;
		Block mainPlayerBlock = Liberator.MemberOfBlock;
		
		// Only the liberator's own provinces qualify when onlyOwnerProvinces is true or the
		// liberator is in a block it does not lead; otherwise any province owned by a player in
		// PlayersInBlock qualifies.
		if ( onlyOwnerProvinces || (mainPlayerBlock != null && mainPlayerBlock.Leader != Liberator) ) {
			retVal = Liberator.Provinces.Contains ( provinceToCheck );
		} else {
			foreach ( GlobalPlayer player in Liberator.PlayersInBlock ) {
				if ( player.Provinces.Contains ( provinceToCheck ) ) {
					retVal = true;
					break;
				}
			}
		}
		
		return retVal;
	}
	
	public int GetWarmongerPoints () {
		// For example, 5 points per province with 3 selected gives 15.
		int retVal = WorldRelations.WarmongerForProvinceLiberation * SelectedProvinces.Count; 
		return retVal;
	}
	
	public void Confirm () {
		CountriesProvider providers = GlobalManager.Instance.Countries;
		
		foreach ( PlayerProvince currProv in SelectedProvinces ) {
			if ( currProv != null ) {
				providers.CreateNewCountry ( currProv, currProv.Owner, Liberator, null, true, true, false, false );
			}
		}
		
		// Clear runs only after the loop, because it empties the same list being iterated.
		Clear ();
	}
	
	private void OnProvinceSelected ( ProvinceOnMap currentProvince, bool uselessValue ) {
		if ( currentProvince == null || !CheckIfProvinceCanBeSelected(currentProvince.PlayerProv, true) ) {
			return;
		}
		
		PlayerProvince plProvince = currentProvince.PlayerProv;
		
		// Clicking an already selected province deselects it.
		if ( selectedProvinces.Contains ( plProvince ) ) {
			selectedProvinces.Remove ( plProvince );
		} else {
			selectedProvinces.Add ( plProvince );
		}
		
		MapContext.DrawContext ();
	}
}
