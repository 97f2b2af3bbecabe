using UnityEngine;
using System;
using System.Collections.Generic;


//Main orginizer of map state.
//Responsible for updating icons on map using new data.
//This class is reaction on change


/// <summary>
/// Map context view.
/// Calss is responsible for changing color in provinces on map. 
//In fact is also some level responsible for changing data init, by
//changing modes used be another parts of game to init data
/// </summary>
public class MapContextView:ITick
{
	public enum ContexView
	{
		NONE	,
		TERRAIN		,
		POLITIC,
		RELATION,
		SOCIETY,
		COMERCE,
		SCORE,
		ACCQUIRE,
		MAKE_CORE_PROVINCE,
		LIBERATE_NEGOTIATIONS,
		LIBERATE,
		STOCK_EXCHANGE_PLAYER_SELECTION,
	};
	
	/// <summary>
	/// The war for province accquire.
	/// Store currently depended war as a target for possible lost of provinces
	/// </summary>
	private War warForProvinceAccquire;
	private static TimerLoop.Type timerLoopType = TimerLoop.Type.ProvincesGui;
	/// <summary>
	/// The data provider.
	/// </summary>
	private WorldDataProvider dataProvider;
	
	/// <summary>
	/// The CU rren contex.
	/// Correctly this is not God mode. It is  a contex for reaction based on
	///  state of the game
	/// </summary>
	private ContexView		 currentContex = ContexView.POLITIC;
	private float currentAlpha = 0.5f;
	private static readonly float Alpha = 0.95f ;
	private static readonly float TimeBetweenSorting =15f;
	/// <summary>
	/// The map provinces.
	/// </summary>
	private List <ProvinceOnMap> mapProvinces= new List<ProvinceOnMap>();
	private List <ProvinceOnMap> mapAllProvinces= new List<ProvinceOnMap>();

	private readonly Color cRed		= new Color(1.0f,0.0f,0.0f,Alpha);
	private readonly Color cGreen		= new Color(0.0f,1.0f,0.0f,Alpha);
	private readonly Color cBlue		= new Color(0.0f,0.0f,1.0f,Alpha);
	private readonly Color cLightBlue		= new Color(0.33f,0.33f,1.0f,Alpha);
	private readonly Color cYellow		= new Color(0.50f,0.50f,0.0f,Alpha);
	public static Color cNeutral = new Color(0.5f,0.5f,0.5f,Alpha);
	private readonly Color cGray = new Color(0.5f,0.5f,0.5f,Alpha);

	
	public MapContextView(WorldDataProvider wDataProvider)
	{

		dataProvider=wDataProvider;
		GlobalManager.Instance.timer.AddObjectToUpdate(this,timerLoopType);
	}
	public ProvinceLiberation ProvinceLiberator{get; set;}
	public ContexView CurrentContex{
		get{
			return currentContex;
		}
		set{
			currentContex=value;
		}
	}
	public float CurrentAlpha
	{
		get{
			return currentAlpha;
		}
	}
	public War WarForProvinceAccquire{
		get
		{
			return warForProvinceAccquire;
		}
		set
		{
			warForProvinceAccquire=value;
		}
	}
	public List <ProvinceOnMap> MapProvinces{
		get {return mapProvinces;}
	}
	public GlobalPlayer HumanPlayer{get{return GlobalManager.Instance.Player;}}
	private int CompareGdp(ProvinceOnMap provinceA, ProvinceOnMap provinceB)
	{
		if(provinceA.PlayerProv==null ||provinceB.PlayerProv==null) return 0;					
		return provinceA.PlayerProv.GDP.CompareTo( provinceB.PlayerProv.GDP);
	}
	private int CompareScore(ProvinceOnMap provinceA, ProvinceOnMap provinceB)
	{
		if(provinceA.PlayerProv==null ||provinceB.PlayerProv==null) return 0;					
		return provinceA.PlayerProv.Prov.scorePoints.CompareTo( provinceB.PlayerProv.Prov.scorePoints);
	}
	private int CompareStockExchangeIncome(ProvinceOnMap provinceA, ProvinceOnMap provinceB)
	{
		if(provinceA.PlayerProv==null ||provinceB.PlayerProv==null) return 0;					
		provinceA.PlayerProv.StockExchangeIncome=GetProvinceIncome( HumanPlayer,
		                                                           provinceA.PlayerProv.Owner);
		provinceB.PlayerProv.StockExchangeIncome=GetProvinceIncome( HumanPlayer,
		                                                           provinceB.PlayerProv.Owner);
		return provinceA.PlayerProv.StockExchangeIncome.CompareTo( provinceB.PlayerProv.StockExchangeIncome);
	}
	public void SetContext(ContexView contex)
	{
		currentContex= contex;
		GlobalManager.Instance.events.MapDeals.CurrentContextView= currentContex;
		DrawContext();
	}
	/// <summary>
	/// The game logic can have direct impact on this class.
	/// We need timer to update our view(some provinces)
	/// Also convenient way to update gui
	/// </summary>
	public void Tick()
	{
		DrawContext();
		// Because of rendering Us provinces on top
		//Sorting is preffer rather way more frequient than number of gdp that were ammended
		if(GlobalManager.Instance.timer.GetCurentTime()%TimeBetweenSorting==0f|| firstTick)
		{
			RefreshProvincesSorting();
			firstTick= false;
		}
	}
	public void DrawContext()
	{

		UpdateIconsOnMap();
		switch(currentContex)
		{
			case ContexView.TERRAIN:													
				DrawContexColorTerrain();
				break;
			case ContexView.POLITIC:													
				DrawContexColorPolitic();
				break;
			case ContexView.RELATION:													
				DrawContexColorRelation();
				break;
			case ContexView.SOCIETY:													
				DrawContexColorSocial();
				break;
			case ContexView.COMERCE:													
				DrawContexColorComerce();
				break;
			case ContexView.SCORE:													
				DrawContexColorScore();
				break;
			case ContexView.ACCQUIRE:													
				DrawContextColorProvinceSelect( false); 
				break;
			case ContexView.MAKE_CORE_PROVINCE: 
				// Handled by direct
				break;
			case ContexView.LIBERATE_NEGOTIATIONS: 
				DrawContextColorProvinceSelect( true); 
				break;
			case ContexView.LIBERATE: 
				DrawSelfLiberation();
				break;
			case ContexView.STOCK_EXCHANGE_PLAYER_SELECTION:
				DrawStockExchangePlayerSelectionMode();
				break;
			default:
				break;
		}
		CameraController cam = GlobalManager.Instance.camSelector;
		if(cam!=null)
		{
			cam.RefreshProvinceSelection();
		}
		                			
	}


	//Sorted version. Used largely in drawera
	private List <ProvinceOnMap> provincesSortByGdp= new List<ProvinceOnMap> ();
	private List <ProvinceOnMap> provincesSortByScore= new List<ProvinceOnMap> ();
	private List <ProvinceOnMap> provincesSortByStockExchangeIncome= new List<ProvinceOnMap> ();
	private bool firstTick=true;
	/// <summary>
	/// Adds the province  to map view.
	/// Additionaly search for existed province object
	/// in main database and moves provinces
	/// </summary>
	/// <param name="prov">Prov.</param>
	public void AddProvince(ProvinceOnMap prov,bool isNotCopy)
	{

		mapProvinces.Add( prov);


		Province pr = dataProvider.GetProvince(prov.Id);
		if(pr ==null)
		{
			Debug.LogWarning("Province on map "+prov.Id+ " have none existed id");
		}
		if(isNotCopy)
		{
			provincesSortByGdp.Add( prov);
			provincesSortByScore.Add( prov);
			provincesSortByStockExchangeIncome.Add( prov);
		}
		
	}
	/// <summary>
	/// Gets the map province from identifier.
	/// Extracts proper object Map province from given province id
	/// </summary>
	/// <returns>The map province from identifier.</returns>
	/// <param name="id">Identifier.</param>
	public ProvinceOnMap GetMapProvinceFromId(string id)
	{
		return MapProvinces.Find(mp=>{return mp.Id==id;});
	}
	/// <summary>
	/// Distances the between povinces.
	/// Calculates center of engagment. 
	/// </summary>
	/// <returns>The between povinces.</returns>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	public float DistanceBetweenPovinces(Province p1, Province p2)
	{

		ProvinceOnMap mapProv1 = GetMapProvinceFromId(p1.id);
		ProvinceOnMap mapProv2 = GetMapProvinceFromId(p2.id);
		return Vector3.Distance(mapProv1.Pos,mapProv2.Pos);
	}
	#region Selection modes

	/// <summary>
	/// Draws the core province mode.
	/// Changes colors o provinces in the map, if they are core or not
	/// Prepared for an dispose changes in core provinces
	/// </summary>
	/// <returns>The core province mode.</returns>
	/// <param name="initiatorPlayer">Initiator player. who want province or</param>
	/// <param name="targetPlayer">Target player. target person</param>
	public PlayerProvince DrawCoreProvinceMode(GlobalPlayer initiatorPlayer,GlobalPlayer targetPlayer, PlayerProvince givenProvince = null)
	{
		if(targetPlayer==null || initiatorPlayer==null)
		{ return null; }
		PlayerProvince selected= null;
		List<ProvinceOnMap> initialProvinces= initiatorPlayer.ProvincesOnMap;
		foreach( ProvinceOnMap map in mapProvinces)
		{
			map.SetStripRenderer(false,false);
			map.Deselect(false);
			PlayerProvince player = map.PlayerProv;
			NewProvinceWidget mapWidjet = map.MapProvinceName;
			bool isCoreForPlayer= initiatorPlayer.Country.ProvinceInCountryCore(player.Prov.id);
			if(player.Owner==targetPlayer && !isCoreForPlayer && CheckNeighborhood(map,initialProvinces))
			{
				if(player==givenProvince)
				{
					map.SetColors(cBlue,false);
					map.Select(false);
					selected = player;
				}else
				{
					map.Deselect(false);
					map.SetColors(cGreen,false);
				}
			}else if(player.Owner==targetPlayer && isCoreForPlayer)
			{
				map.SetStripColors(cBlue,false);
				map.SetStripRenderer(true,false);
				map.SetColors(cRed,false);
			}else
			{
				map.SetStripRenderer(false,false);
				map.SetColors(cRed,false);
			}
			
		}
		return selected;
	}								

	/// <summary>
	/// Draws the core refuse province mode.
	/// Changes colors o provinces in the map, if they are core or not
	/// Shows provinces to be refuse.
	/// </summary>
	/// <returns>The core refuse province mode.</returns>
	/// <param name="initiatorPlayer">Initiator player. who want province or</param>
	/// <param name="targetPlayer">Target player. target person</param>
	/// <param name="givenProvince">Given province.given province which is selected</param>
	public PlayerProvince DrawCoreRefuseProvinceMode(GlobalPlayer initiatorPlayer,GlobalPlayer targetPlayer,PlayerProvince givenProvince)
	{
		if(targetPlayer==null || initiatorPlayer==null)
		{ return null; }
		PlayerProvince selected= null;
		List<ProvinceOnMap> initialProvinces= initiatorPlayer.ProvincesOnMap;
		foreach( ProvinceOnMap map in mapProvinces)
		{
			map.SetStripRenderer(false,false);
			map.Deselect(false);
			PlayerProvince player = map.PlayerProv;
			NewProvinceWidget mapWidjet = map.MapProvinceName;
			bool isCoreForPlayer= initiatorPlayer.Country.ProvinceInCountryCore(player.Prov.id);
			if(player.Owner==targetPlayer && isCoreForPlayer)
			{
				if(player==givenProvince)
				{
					map.SetColors(cBlue,false);
					map.Select(false);
					selected = player;
				}else
				{
					map.Deselect(false);
					map.SetColors(cGreen,false);
				}
			}else
			{
				map.SetStripRenderer(false,false);
				map.SetColors(cRed,false);
			}
		}
		return selected;
	}	
	/// <summary>
	/// Players the selector mode.
	/// Multiselection of players. Xcluded players are seen on grey and cannot be selected
	/// </summary>
	/// <returns>The selector mode.</returns>
	/// <param name="disabledPlayers">Disabled players.</param>
	/// <param name="givenProvince">Given province.</param>
	/// <param name="alreadySelected">Already selected.</param>
	public List<GlobalPlayer> PlayerSelectorMode(List<GlobalPlayer> disabledPlayers,
	                                             PlayerProvince givenProvince,
	                                             List<GlobalPlayer> alreadySelected)
	{
		return PlayerSelectorMode( disabledPlayers, givenProvince, alreadySelected,0);
	}
	/// <summary>
	/// Players the selector mode.
	/// Multiselection of players. Xcluded players are seen on grey and cannot be selected
	/// </summary>
	/// <returns>The selector mode.</returns>
	/// <param name="disabledPlayers">Disabled players.</param>
	/// <param name="givenProvince">Given province.</param>
	/// <param name="alreadySelected">Already selected.</param>
	/// <param name="selectionLimit">Selection limit. 0, no limti</param>
	public List<GlobalPlayer> PlayerSelectorMode(List<GlobalPlayer> disabledPlayers,
	                                             PlayerProvince givenProvince,
	                                             List<GlobalPlayer> alreadySelected,int selectionLimit)
	
	{
		if(givenProvince!=null)
		{
			GlobalPlayer player=givenProvince.Owner;
			if(!disabledPlayers.Contains(player))
			{
				TogglePlayerFromList( givenProvince.Owner,alreadySelected,selectionLimit);
			}
		}
		
		foreach( ProvinceOnMap map in mapProvinces)
		{
			map.SetStripRenderer(false,false);
			map.Deselect(false);
			PlayerProvince player = map.PlayerProv;
			GlobalPlayer provOwner= player.Owner;
			if(disabledPlayers.Contains(provOwner))
			{
				
				map.SetColors(cNeutral,false);
			}else if(alreadySelected.Contains(provOwner))
			{
				map.SetColors(cBlue,false);
			}else
			{
				
				map.SetColors(cGreen,false);
			}
			if(player==givenProvince)
			{
				map.Select(false);
			}
		}
		return alreadySelected;
	}							
	/// <summary>
	/// Gets the province income.
	/// Calculate how much player can achieve from suggestion of stock exchange affect. 
	/// Percent of gdp is stored in country stock exchange. 
	/// Using attraction modificator calculate part over the total income.
	/// 
	/// Note:
	/// It makes no sense to use it in "both way" mode.
	/// Thought of "closness to 70% of good sector => better pprice"
	/// </summary>
	/// <returns>The province income.</returns>
	/// <param name="player">Target  monetary player.</param>
	/// <param name="otherPlayer">Other player. player which owns excluded province</param>
	private int GetProvinceIncome(GlobalPlayer player,GlobalPlayer otherPlayer)
	{
		if(player == null || otherPlayer==null)
			return 0;
		PlayerStockExchange externalBank = otherPlayer.Economy.StockExchange;
		PlayerStockExchange internalBank = player.Economy.StockExchange;
		//Part coused by attraction of stock market that we want to steal from.
		//More attraction, more income
		float wAttraction;
		Dictionary<PlayerStockExchange, StockExchangeAttractionContainer> attractions = externalBank.AttractionFactors;
		if( attractions.ContainsKey(player.Economy.StockExchange))
		{
			wAttraction = attractions[player.Economy.StockExchange].AttractionFactorValue;
		}else
		{
			wAttraction=0f;
		}
		
		float attractionMod=0f;
		if(externalBank.GlobalStockAttraction>0f)
		{
			attractionMod= wAttraction/externalBank.GlobalStockAttraction;
		}
		//it is actually external player, because we want their income
		int income=0;
		float stockValue = externalBank.StockManager.GdpParticipationToMoney;
		int playerValue = otherPlayer.Economy.GDP.ParameterValue;
		return Mathf.FloorToInt(playerValue* attractionMod *stockValue);
	}					
	
	/// <summary>
	/// Draws the stock exchange player selection mode.
	/// Canvas for selection by stock exchange profits
	/// </summary>								
	public void DrawStockExchangePlayerSelectionMode()
	{
		provincesSortByStockExchangeIncome.Sort(CompareStockExchangeIncome);
		GlobalPlayer humanPlayer = GlobalManager.Instance.Player;
		PlayerStockExchange internalBank = humanPlayer.Economy.StockExchange;
		int maxIncome = provincesSortByStockExchangeIncome[0].PlayerProv.StockExchangeIncome;
		int minIncome= provincesSortByStockExchangeIncome[provincesSortByStockExchangeIncome.Count-1].PlayerProv.StockExchangeIncome;
		int averageIncome= provincesSortByStockExchangeIncome[provincesSortByStockExchangeIncome.Count/2].PlayerProv.StockExchangeIncome;
		int belowAverageIncome= averageIncome- maxIncome;
		int higherAverageIncome= minIncome- averageIncome;
		for (int iter=  provincesSortByStockExchangeIncome.Count-1; iter>=0;iter--)
		{	
			int wIncome = provincesSortByStockExchangeIncome[iter].PlayerProv.StockExchangeIncome;
			if(wIncome< minIncome)
			{
				minIncome=wIncome;
				higherAverageIncome= minIncome- averageIncome;
				break;
			}
		}
		
		//Go through all provinces. Dividde into three categories
		foreach(ProvinceOnMap province in MapProvinces)
		{
			if(province.PlayerProv==null || province.PlayerProv.Owner==null)
			{
				continue;
			}
			GlobalPlayer provOwner = province.PlayerProv.Owner;
			province.MapProvinceName.SetContex(ContexView.STOCK_EXCHANGE_PLAYER_SELECTION);
			province.MapProvinceName.UpdatenContex(province.PlayerProv,humanPlayer,provOwner,true);
			//If is us, or already accepted
			if(provOwner==humanPlayer || internalBank.GetMember(provOwner)!=null)
			{
				province.SetColors(cBlue,false);
			}else if(internalBank.IsPlayerSelected(provOwner))
			{

				province.SetColors(cLightBlue,false);
			}else if(provOwner.Economy.StockExchange.IsEmbargoActive( internalBank))
			{
				province.SetColors(cGray,false);
			}else
			{
				float interpolant = 0.0f;
				Color color= cRed;
				//Lerp to proper state
				int income = province.PlayerProv.StockExchangeIncome;
				if(income <=averageIncome)
				{
					float diff = belowAverageIncome;
					if(diff>0f)
					{
						interpolant = Mathf.Clamp01((income-maxIncome)/diff);
					}else
					{
						interpolant =0f;
					}
					color = Color.Lerp(cRed,cYellow,interpolant);
				}else
				{
					float diff = higherAverageIncome;
					if(diff>0f)
					{
						interpolant = Mathf.Clamp01((income-averageIncome)/diff);
					}else
					{
						interpolant =1f;
					}
					color = Color.Lerp(cYellow,cGreen,interpolant);
				}
				province.SetColors(color,false);
			}
			province.SetStripRenderer(false,false);
		}
	}
								
	#endregion
	/// <summary>
	/// Refreshs the provinces sorting.
	/// Sorting is costly, so it is advised to perfom comparsion after some days
	/// </summary>
	private void RefreshProvincesSorting()
	{
		provincesSortByGdp.Sort(CompareGdp);
		provincesSortByScore.Sort(CompareScore);
	}
	
	/// <summary>
	/// Updates the icons on map.
	/// Method that is resposibale for renovating all icons (outside or not camsetActive) that are required by
	/// </summary>
	public void UpdateIconsOnMap(bool forceOutsideView=false)
	{
		GlobalPlayer selectedPlayer= null;
		if(GlobalManager.Instance.camSelector!=null)
		{
			selectedPlayer =GlobalManager.Instance.camSelector.SelectedPlayer;
		}
		
		for (int iter = 0; iter < mapProvinces.Count; iter++) 
		{
			ProvinceOnMap map = mapProvinces[iter];
			if(map.PlayerProv ==null || map.MapProvinceName==null)
			{
				continue;
			}
			GlobalPlayer provOwner = map.PlayerProv.Owner;
			//Widjet updates icons inside update faster
			if(map.MapProvinceName.IsVisible || forceOutsideView)
			{
				map.MapProvinceName.SetContex(currentContex);
				map.MapProvinceName.UpdatenContex(map.PlayerProv,provOwner,selectedPlayer,forceOutsideView);

			}
		}
	}


	
	#region Helpers
	/// <summary>
	/// Toggles the player from list.
	/// </summary>
	/// <param name="selectedPlayer">Selected player.</param>
	/// <param name="playersList">Players list.</param>
	/// <param name="limit">Limit.</param>
	private void TogglePlayerFromList(GlobalPlayer selectedPlayer , List<GlobalPlayer> playersList, int limit)
	{
		if(selectedPlayer==null)
		{
			return;
		}
		if(playersList.Contains(selectedPlayer))
		{
			playersList.Remove(selectedPlayer);
		}else if(limit >0)
		{
			if(limit==1)
			{
				playersList.Clear();
			}
			if(playersList.Count <limit)
			{
				playersList.Add(selectedPlayer);
			}
		}else
		{
			playersList.Add(selectedPlayer);
		}
	}

	/// <summary>
	/// Basics the province setup.
	/// </summary>
	/// <param name="provinceWidget">Province widget.</param>
	/// <param name="isCapitalProvince">If set to <c>true</c> is capital province.</param>
	/// <param name="owner">Owner.</param>
	/// <param name="province">Province.</param>
	private void BasicProvinceSetup(NewProvinceWidget provinceWidget,bool isCapitalProvince,
		GlobalPlayer owner,Province province)
	{
		if(provinceWidget ==null || province ==null)
		{
			return ;
		}
		
		if(isCapitalProvince && owner!=null)
		{
			provinceWidget.SetContryName( owner.Country.interialName);
			provinceWidget.SetFlagSprite( owner.Country.flagSprite);
			provinceWidget.IsCapitalProvince=true;
		}else
		{
			provinceWidget.IsCapitalProvince=false;
		}
		if(provinceWidget.ProvinceName!= province.interialName)
		{
			provinceWidget.ProvinceName=province.interialName;
			provinceWidget.SetProvinceName( provinceWidget.ProvinceName);
		}
		
	}
	#endregion
	#region Colors

	#region Terrain
	/// <summary>
	/// Draws the context color terrain.
	/// </summary>
	private void DrawContexColorTerrain()
	{

		foreach( ProvinceOnMap map in mapProvinces)
		{
			if(map.PlayerProv==null)
				continue;
			GlobalPlayer owner = map.PlayerProv.Owner ;
			Province wProvince = map.PlayerProv.Prov;
			bool isProvCapital = map.PlayerProv.IsCapitalProvince;
			NewProvinceWidget provWidget =map.MapProvinceName;
			map.SetStripRenderer(false,false);
			
			BasicProvinceSetup( provWidget, isProvCapital, owner, wProvince);
			map.SetColors(wProvince.MostCommonTerrain.colorOnMap,false);
		}		
		
	}
	#endregion
	#region Politic
	/// <summary>
	/// Draws the context color politic.
	/// </summary>
	private void DrawContexColorPolitic()
	{
		for (int iter = 0; iter < mapProvinces.Count; iter++) 
		{
			ProvinceOnMap map = mapProvinces[iter];
			if(map.PlayerProv==null || map.PlayerProv.Prov==null || map.MapProvinceName==null)
				continue;

			GlobalPlayer owner = map.PlayerProv.Owner ;
			Province wProvince = map.PlayerProv.Prov;
			bool isProvCapital = map.PlayerProv.IsCapitalProvince;
			NewProvinceWidget provWidget =map.MapProvinceName;
			if(owner!=null)
			{
				map.SetColors(owner.Country.colorOnMap,false);
			}
			BasicProvinceSetup( provWidget, isProvCapital, owner, wProvince);
			if(owner!=null && owner.MemberOfBlock!=null)
			{
				bool isLeader = owner.MemberOfBlock.IsPlayerLeader(owner); 
				if(isLeader)
				{
					map.SetStripRenderer(false,false);
					
				}else
				{
					map.SetStripColors(owner.MemberOfBlock.Leader.Country.colorOnMap,false);
					map.SetStripRenderer(true,false);
				}
			}else
			{
				map.SetStripRenderer(false,false);
			}
		}
		
		
	}
	#endregion
	#region Relation
	/// <summary>
	/// Draws the context color relation.
	/// </summary>
	private void DrawContexColorRelation()
	{
		GlobalManager managerGlob = GlobalManager.Instance;
		GlobalPlayer displayPlayer =null;
		ProvinceOnMap provOnMap =managerGlob.camSelector.SelectedProvince;
		if(provOnMap==null)//Hard coded-some cast let us assume that 
		{
			provOnMap= managerGlob.Player.CapialProvince;
			displayPlayer = managerGlob.Player;
		}else
		{
			displayPlayer = provOnMap.PlayerProv.Owner;
		}
		foreach( ProvinceOnMap map in mapProvinces)
		{
			if(map.PlayerProv==null || map.PlayerProv.Prov==null || map.MapProvinceName==null)
			{
				continue;
			}
			GlobalPlayer owner = map.PlayerProv.Owner ;
			Province wProvince = map.PlayerProv.Prov;
			bool isProvCapital = map.PlayerProv.IsCapitalProvince;
			bool isSelected = displayPlayer==owner;
			NewProvinceWidget provWidget =map.MapProvinceName;


			BasicProvinceSetup( provWidget, isProvCapital, owner, wProvince);
			float normilizedRel =managerGlob.relations.GetPlayerRelation(displayPlayer,owner);
			if(isSelected)
			{
				map.SetColors(cBlue,false);
			}else
			{
				Color outColor =Color.Lerp(cRed,cGreen,normilizedRel*0.01f);
				map.SetColors(outColor,false);
			}
			if(!isSelected && displayPlayer!=null && displayPlayer.Country.ProvinceInCountryCore(wProvince.id))
			{
				map.SetStripColors(cBlue,false);
				map.SetStripRenderer(true,false);
			}else
			{
				map.SetStripRenderer(false,false);
			}
			
		}	
		
	}
	
	#endregion
	#region Score
	/// <summary>
	/// Draws the context color score.
	/// </summary>
	private void DrawContexColorScore()
	{

		//We can calculate max, min, medium because of nes sorting 
		//Values selection
		int mediumGdpValue = provincesSortByScore[0].PlayerProv.Prov.scorePoints;
		int maxGdpValue = provincesSortByScore[provincesSortByScore.Count-1].PlayerProv.Prov.scorePoints;
		ProvinceOnMap midProv = provincesSortByScore[provincesSortByScore.Count/2];
		//Medium and roof values for gdp[calculated only once in process of painting]
		int	medium = midProv.PlayerProv.Prov.scorePoints;
		int	floorDiff = Mathf.Max(1,medium-mediumGdpValue);
		int	roofDiff =Mathf.Max(1,maxGdpValue - medium);
		for (int iter = 0; iter < mapProvinces.Count; iter++) 
		{
			ProvinceOnMap map = mapProvinces[iter];
			if(map.PlayerProv==null || map.PlayerProv.Prov==null || map.MapProvinceName==null)
				continue;
			GlobalPlayer owner = map.PlayerProv.Owner ;
			Province wProvince = map.PlayerProv.Prov;
			bool isProvCapital = map.PlayerProv.IsCapitalProvince;
			NewProvinceWidget provWidget =map.MapProvinceName;

			
			BasicProvinceSetup( provWidget, isProvCapital, owner, wProvince);
			
			
			//Iterpolation
			//Liner interpolation between max and medium. If higher than mie und less then ...
			float tParam =0f;
			Color outColor =cRed;
			if(wProvince.scorePoints < medium)
			{
				tParam = Mathf.Clamp01((wProvince.scorePoints - mediumGdpValue)/(float)floorDiff);
				outColor =Color.Lerp(cRed,cYellow,tParam);
			}else if(wProvince.scorePoints > medium)
			{
				tParam = Mathf.Clamp01((wProvince.scorePoints - medium)/(float) roofDiff);
				outColor =Color.Lerp(cYellow,cGreen,tParam);
			}else
			{
				outColor=cYellow; 
			}
			map.SetColors(outColor,false);
			map.SetStripRenderer(false,false);
		}		
	}
	#endregion
	#region Society
	/// <summary>
	/// Draws the context color social.
	/// </summary>
	private void DrawContexColorSocial()
	{
		
		for (int iter = 0; iter < mapProvinces.Count; iter++) 
		{
			ProvinceOnMap map = mapProvinces[iter];
			if(map.PlayerProv==null || map.PlayerProv.Prov==null || map.MapProvinceName==null)
				continue;
			GlobalPlayer owner = map.PlayerProv.Owner ;
			Province wProvince = map.PlayerProv.Prov;
			PlayerProvince wProvinceP=map.PlayerProv;
			bool isProvCapital = map.PlayerProv.IsCapitalProvince;
			NewProvinceWidget provWidget =map.MapProvinceName;
			
			
			BasicProvinceSetup( provWidget, isProvCapital, owner, wProvince);
			map.SetStripRenderer(false,false);
			map.SetColors(wProvince.CurrentCulture.colorOnMap,false);
		}		
	}
	#endregion
	#region Comerce
	/// <summary>
	/// Draws the context color comerce.
	/// </summary>
	private void DrawContexColorComerce()
	{
		GlobalManager managerGlob = GlobalManager.Instance;
		ProvinceOnMap provM =managerGlob.camSelector.SelectedProvince;
		if(provM==null)
		{
			provM= managerGlob.Player.CapialProvince;
		}
		GlobalPlayer player =null;
		if(provM.PlayerProv != null)
		{
			player = provM.PlayerProv.Owner;
		}
		if(player==null)
		{
			Debug.LogWarning("Lack of owner for selected province");
			return;
		}
		
		

		
		
		//We can calculate max, min, medium because of nes sorting 
		//Values selection
		PlayerProvince maxGdpValueProv = provincesSortByGdp[0].PlayerProv;
		PlayerProvince minGdpValueProv = provincesSortByGdp[provincesSortByGdp.Count-1].PlayerProv;
		PlayerProvince midProv = provincesSortByGdp[provincesSortByGdp.Count/2].PlayerProv;
		float mediumGdpValue =0f;
		float maxGdpValue =0f;
		float gdp =1f;
		if(maxGdpValueProv!=null)mediumGdpValue= maxGdpValueProv.GDP;
		if(minGdpValueProv!=null)maxGdpValue = minGdpValueProv.GDP;
		if(midProv!=null)gdp = midProv.GDP;
		//Medium and roof values for gdp[calculated only once in process of painting]
		float medium = gdp;
		float	floorDiff = Mathf.Max(1,medium-mediumGdpValue);
		float	roofDiff =Mathf.Max(1,maxGdpValue - medium);
		for (int iter = 0; iter < mapProvinces.Count; iter++) 
		{
			ProvinceOnMap map = mapProvinces[iter];
			if(map.PlayerProv==null || map.PlayerProv.Prov==null || map.MapProvinceName==null)
				continue;
			GlobalPlayer owner = map.PlayerProv.Owner ;
			Province wProvince = map.PlayerProv.Prov;
			PlayerProvince wProvinceP = map.PlayerProv;
			bool isProvCapital = map.PlayerProv.IsCapitalProvince;
			bool isSelected = player ==owner;
			NewProvinceWidget provWidget =map.MapProvinceName;

			
			//Iterpolation
			//Liner interpolation between max and medium. If higher than mie und less then ...
			float tParam =0f;
			Color outColor =cRed;
			if(wProvinceP.GDP < medium)
			{
				tParam = Mathf.Clamp01((wProvinceP.GDP - mediumGdpValue)/(float)floorDiff);
				outColor =Color.Lerp(cRed,cYellow,tParam);
			}else if(wProvinceP.GDP > medium)
			{
				tParam = Mathf.Clamp01((wProvinceP.GDP - medium)/(float) roofDiff);
				outColor =Color.Lerp(cYellow,cGreen,tParam);
			}else
			{
				outColor=cYellow; 
			}
			map.SetColors( outColor,false);
			map.SetStripRenderer(false,false);
			
			BasicProvinceSetup( provWidget, isProvCapital, owner, wProvince);
		}
		
	}
	#endregion
	#region War

	/// <summary>
	/// Gets the context info.
	/// </summary>
	/// <returns><c>true</c> if successfull</returns>
	/// <param name="attackingPlayer">Attacking player.</param>
	/// <param name="opponent">Opponent.</param>
	/// <param name="currentNegotiations">Current negotiations.</param>
	/// <param name="peaceCategory">Peace category.</param>
	private bool GetContextInfo(out GlobalPlayer provinceOwner,out GlobalPlayer opponent,out PeaceNegotiation currentNegotiations, out PeaceNegotiation.PeacePropoposeCategory peaceCategory)
	{
		GlobalPlayer humanActiveplayer =GlobalManager.Instance.Player;
		opponent = WarForProvinceAccquire.AttackersLider!=humanActiveplayer? WarForProvinceAccquire.AttackersLider : WarForProvinceAccquire.DefendersLider;
		Block block =opponent.MemberOfBlock;
		if(block!=null)
		{
			opponent= block.Leader;
		}
		currentNegotiations = WarForProvinceAccquire.GetPeaceNegotiationsBy(humanActiveplayer);
		peaceCategory = currentNegotiations.PeaceCategory;
		provinceOwner= null;
		//If we propose peace, we want to take a potential provinces from our opponent. Or we propose surrender which means, that 
		//opponent can accquire provinces
		if(peaceCategory == PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
		{
			provinceOwner = opponent;//We take provinces from opponents..
		}else if(peaceCategory == PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender)
		{
			provinceOwner = humanActiveplayer;//Opponent takes provinces from us..
		}
		if(provinceOwner==null)
		{
			return false;
		}
		return true;
	}
	
	
	
	/// <summary>
	/// Draws self newProvinceselection
	/// </summary>
	private void DrawSelfLiberation()
	{
		if(ProvinceLiberator==null)
		{
			return;
		}
		//Renderer checking if we want to give some agreement provinces, or recieve it.
		//Because operation in both cases ,we needadditional indicator- sice provinces are these same
		foreach( ProvinceOnMap map in mapProvinces)
		{
			if(map.PlayerProv==null)
			{
				continue;
			}
			map.SetStripRenderer(false,false);
			PlayerProvince province = map.PlayerProv;
			bool canBeSelected = ProvinceLiberator.CheckIfProvinceCanBeSelected(province,true);
			if(!canBeSelected)
			{
				map.SetColors(cRed,false);
				continue;
			}
			bool isProvinceSelected = ProvinceLiberator.SelectedProvinces.Contains( province);
			
			if(isProvinceSelected)
			{
				map.SetColors(cBlue,false);
			}else
			{
				map.SetColors(cGreen,false);
			}
		}
	}
	/// <summary>
	/// Draws the player provinces.
	/// </summary>
	/// <param name="provinceOwner">Province owner.</param>
	/// <param name="provinceReceiver">Province receiver.</param>
	/// <param name="currentNegotiations">Current negotiations.</param>
	/// <param name="peaceCategory">Peace category.</param>
	/// <param name="asLiberation">If set to <c>true</c> as liberation.</param>
	/// <param name="toTake">If set to <c>true</c> to take.</param>
	private void DrawPlayerProvinces(GlobalPlayer provinceOwner,GlobalPlayer provinceReceiver,PeaceNegotiation currentNegotiations, PeaceNegotiation.PeacePropoposeCategory peaceCategory,bool asLiberation,bool toTake=false)
	{
		//Renderer checking if we want to give some agreement provinces, or recieve it.
		//Because operation in both cases ,we needadditional indicator- sice provinces are these same
		foreach( ProvinceOnMap map in mapProvinces)
		{
			if(map.PlayerProv==null)
			{
				continue;
			}
			PlayerProvince wProvince = map.PlayerProv;
			bool coundBeSelected = currentNegotiations.CanProvinceBeSelectedInNegotiations(wProvince,provinceOwner,provinceReceiver,asLiberation);
			if(coundBeSelected)
			{
				coundBeSelected = !currentNegotiations.IsProvinceSelectedInAnotherMode(wProvince,asLiberation);
			}

			if(!coundBeSelected)
			{
				map.SetColors(cRed,false);
				map.SetStripRenderer(false,false);
				continue;
			}
			
			bool isProvinceSelected=false;
			if(asLiberation)
			{
				isProvinceSelected = currentNegotiations.IsProvinceSelectedToLiberate(wProvince,peaceCategory);
			}else
			{
				isProvinceSelected =currentNegotiations.IsProvinceAccqured(wProvince,peaceCategory);
			}
			
			if(isProvinceSelected)
			{
				map.SetColors(cBlue,false);
			}else
			{
				map.SetColors(cGreen,false);
			}
			
			map.SetStripColors(cBlue,false);
			bool isCore = provinceReceiver.Country.ProvinceInCountryCore(wProvince.Prov.id);
			map.SetStripRenderer(isCore,false);
		}
	}


	/// <summary>
	/// Draws the context color province select.
	/// </summary>
	/// <param name="asLiberation">If set to <c>true</c> as liberation.</param>
	private void DrawContextColorProvinceSelect(bool asLiberation)
	{
		GlobalPlayer provinceOwner = null;
		GlobalPlayer opponent = null;
		PeaceNegotiation currentNegotiations= null;
		PeaceNegotiation.PeacePropoposeCategory peaceCategory =PeaceNegotiation.PeacePropoposeCategory.WhitePeace;

		bool succes = GetContextInfo(out provinceOwner,out opponent,out currentNegotiations, out peaceCategory);
		if(succes)
		{
			GlobalPlayer provinceReceiver=null;
			
			if(peaceCategory ==  PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
			{
				provinceReceiver = GlobalManager.Instance.Player;
			}else
			{
				provinceReceiver = opponent;
			}
			DrawPlayerProvinces( provinceOwner,provinceReceiver,currentNegotiations,peaceCategory,asLiberation,peaceCategory==PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
		}
		
	}
	#endregion

	/// <summary>
	/// Checks if any province of given province is neighbour with any province.
	///In this situation parent province are important, because internal province from mofto province
	///have some connections.
	/// </summary>
	/// <returns><c>true</c>, if neighborhood was checked, <c>false</c> otherwise.</returns>
	/// <param name="province">Province.</param>
	/// <param name="otherProvincesList">Other provinces list.</param>
	private bool CheckNeighborhood(ProvinceOnMap province,List<ProvinceOnMap> otherProvincesList)
	{
		ProvinceOnMap provinceHigh = province.ParentProvince!=null?province.ParentProvince:province;
		foreach( ProvinceOnMap map in otherProvincesList)
		{
			if(map.LandNeigbors!=null)
			{
				if(map.LandNeigbors.Contains(provinceHigh))
				{
					return true;
				}
			}
		}
		return false;
	}
	#endregion

}
