/*
 * Generates and tracks map deal offers built from WorldEvent definitions. Each Tick first ages the
 * active deals, then on the configured interval and probability roll draws random events, checks
 * them against the local player, and picks a target country with no current deal. It then puts a
 * MapDeal marker on that country's capital widget. ActivateDeal removes the deal and its marker,
 * aims the event at the deal's player and opens the event window for the local player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapDealsManager {

    public MapDealsManager() {

        ActiveDealsList = new List<MapDeal>();
        TemporaryEventsList = new List<WorldEvent>();
        TemporaryTargetsList = new List<EffectTarget>();
    }

    [Tooltip("Event manager with list of events. Do not duplicate 'Additional Event Prefabs'")]
    [SerializeField]
    private EventManager sourceEvents;
    [Space]
    [SerializeField]
    private int calculationInterval = 100;
    [SerializeField]
    [Range(0f, 1f)]
    private float calculationProbability;
    [Space]
    [SerializeField]
    private int maximumOffers = 2;
    [SerializeField]
    private int maximumOffersPerInterval = 1;
    [SerializeField]
    private int offerDuration = 15;
    [SerializeField]
    private List<MapContextView.ContexView> whereToShowIcons;
    [Header("Icon settings")]
    [SerializeField]
    private float zoomDistanceWhenIconVisible = 0.2f;

    public EventManager SourceEvents {
        get {

            return sourceEvents;
        }
    }

    /// <summary>
    /// Write-only: it records whether the given view is in whereToShowIcons, which ShouldShowIcons
    /// then reports.
    /// </summary>
    public MapContextView.ContexView CurrentContextView {
        set {

            isContextViewOk = false;

            for(int i = 0; i < whereToShowIcons.Count; i++) {

                if(whereToShowIcons[i] == value) {

                    isContextViewOk = true;
                }
            }
        }
    }

    public List<MapDeal> ActiveDealsList { get; private set; }

    private Timer GameTimer {
        get {

            return GlobalManager.Instance.timer;
        }
    }

    private bool isContextViewOk;

    private List<WorldEvent> TemporaryEventsList { get; set; }
    private List<EffectTarget> TemporaryTargetsList { get; set; }

    public void Tick() {        
        
        HandleActiveDeals();

        // Deals age every tick. New offers need a source event manager, an interval hit and a
        // passed probability roll.
        if ((SourceEvents == null) || (!GameTimer.IsIntervalueHit(calculationInterval)) || !CheckProbability()) {

            return;
        }

        HandleNewOffers();
    }

    private void HandleNewOffers() {
        
        // The number of new offers is limited by both free slots and the per-interval cap. For
        // example, maximumOffers 2 with one active deal and a cap of 1 gives one offer.
        int newOffersAmount = GetAvailableOffersLeft();
        newOffersAmount = Mathf.Clamp(newOffersAmount, 0, maximumOffersPerInterval);

        if (newOffersAmount <= 0) {

            return;
        }

        TemporaryEventsList.Clear();
        TemporaryEventsList.AddRange(SourceEvents.eventsList);

        GlobalPlayer player = GlobalManager.Instance.Player;

        // Each draw removes an event from the pool, so the loop stops when the offers are filled,
        // the pool is empty or 100 draws are reached.
        int safeBreak = 0;
        int safebreakValue = 100;

        while (TemporaryEventsList.Count > 0 && (newOffersAmount > 0 && safeBreak < safebreakValue)) {

            int index = UnityEngine.Random.Range(0, TemporaryEventsList.Count);
            WorldEvent currentEvent = TemporaryEventsList[index];
            TemporaryEventsList.RemoveAt(index);
            safeBreak++;

            if (currentEvent.applyOnlyOnce && currentEvent.EventTriggered) {

                continue;
            }

            if (currentEvent.TicksToNextCheck > 0) {

                continue;
            }

            // The check cooldown is reset before the player check, so an event that fails
            // CheckEventOnPlayer also waits checkingDuration before it is drawn again.
            currentEvent.TicksToNextCheck = currentEvent.checkingDuration;

            if (!SourceEvents.CheckEventOnPlayer(player, currentEvent)) {

                continue;
            }

            currentEvent.CalculateTargets(player);
            List<EffectTarget> targetsList = currentEvent.SelectedTargets;

            if(!currentEvent.RequiresTarget || targetsList.Count == 0) {

                continue;
            }

            EffectTarget selectedCountry = GetRandomTarget(targetsList);

            if(selectedCountry != null) {

                currentEvent.ActivateCooldown();
                // The event's targets are narrowed to the chosen country before a copy is stored
                // in the deal.
                targetsList.Clear();
                targetsList.Add(selectedCountry);
                AddMapDeal(selectedCountry.TargetPlayer, currentEvent.GetCopy());

                newOffersAmount--;
            }
        }
    }

    public void ActivateDeal(GlobalPlayer player) {

        MapDeal deal = GetActiveDeal(player);
        ActivateDeal(deal);
    }

    /// <summary>
    /// A deal that is missing from the list still opens its event window.
    /// </summary>
    public void ActivateDeal(MapDeal mapDeal) {

        if((mapDeal == null) || (ActiveDealsList.Count == 0) || (mapDeal.CurrentEvent == null) || (mapDeal.Player == null)) {

            return;
        }

        int dealIndex = ActiveDealsList.FindIndex((MapDeal tmpDeal) => 
        {
            return tmpDeal == mapDeal;
        });

        if(dealIndex >= 0) {

            ActiveDealsList.RemoveAt(dealIndex);
        }

        GlobalPlayer currentPlayer = GlobalManager.Instance.Player;
        mapDeal.Player.CapialProvince.MapProvinceName.SetMapDeal(null);

        WorldEvent worldEvent = mapDeal.CurrentEvent;
        GlobalPlayer targetPlayer = mapDeal.Player;
        worldEvent.SelectedTargets.Clear();
        worldEvent.SelectedTargets.Add(new EffectTarget(targetPlayer));
        worldEvent.eventPlayer = currentPlayer;

        GlobalManager.Instance.events.ShowEventWindow(worldEvent, currentPlayer);
    }

    public bool ShouldShowIcons() {

        return isContextViewOk;
    }

    private void AddMapDeal(GlobalPlayer player, WorldEvent worldEvent) {

        if((player != null) && (player.CapialProvince != null) && (player.CapialProvince.MapProvinceName != null)) {

            MapDeal deal = new MapDeal(player, offerDuration, worldEvent, this);

            ActiveDealsList.Add(deal);

            NewProvinceWidget mapProvince = player.CapialProvince.MapProvinceName;
            mapProvince.SetMapDeal(deal);
        }
    }

    /// <summary>
    /// Draws targets at random without replacement and returns the first one whose player has no
    /// active deal, or null when all of them have one.
    /// </summary>
    private EffectTarget GetRandomTarget(List<EffectTarget> targetsList) {

        TemporaryTargetsList.Clear();
        TemporaryTargetsList.AddRange(targetsList);

        while(TemporaryTargetsList.Count > 0) {

            int index = UnityEngine.Random.Range(0, TemporaryTargetsList.Count);
            EffectTarget target = TemporaryTargetsList[index];
            TemporaryTargetsList.RemoveAt(index);

            MapDeal activeDeal = GetActiveDeal(target.TargetPlayer);

            if(activeDeal == null) {

                return target;
            }
        }

        return null;
    }

    private MapDeal GetActiveDeal(GlobalPlayer player) {

        MapDeal deal = ActiveDealsList.Find((MapDeal tmpDeal) => {

            return tmpDeal.Player == player;
        });

        return deal;
    }

    private int GetAvailableOffersLeft() {

        int currentActiveDealsAmount = ActiveDealsList.Count;
        // With maximumOffers 2 and 3 active deals, this gives 0 rather than -1.
        int offersLeft = Mathf.Clamp(maximumOffers - currentActiveDealsAmount, 0, maximumOffers);

        return offersLeft;
    }

    private bool CheckProbability() {

        float probabilityValue = UnityEngine.Random.Range(0f, 1f);
        bool isValueOk = (probabilityValue <= calculationProbability);

        return isValueOk;
    }

    private void HandleActiveDeals() {

        // The loop runs backwards so RemoveAt skips no entries. A deal is dropped when its player
        // is gone, flagged NoneExist, or now has a different ID. Otherwise it loses a day; once
        // Duration reaches zero, it is removed on the next tick and its marker is cleared.
        for(int i = ActiveDealsList.Count - 1; i >= 0; i--) {

            MapDeal deal = ActiveDealsList[i];

            if ((deal.Player == null) || deal.Player.NoneExist || (deal.Player.ID != deal.PlayerID)) {

                if (deal.PlayerProvince != null) {

                    deal.PlayerProvince.MapProvinceName.SetMapDeal(null);
                }

                ActiveDealsList.RemoveAt(i);
                continue;
            }

            if (deal.IsActive) {

                deal.NextDay();
            }
            else {

                if(deal.PlayerProvince != null) {

                    deal.PlayerProvince.MapProvinceName.SetMapDeal(null);
                }
                
                ActiveDealsList.RemoveAt(i);
            }
        }
    }
}
