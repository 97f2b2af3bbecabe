/*
 * Records a time-limited offer tied to one player's capital province that counts down one day per
 * call and hands itself to its manager when activated. PlayerID and the province are captured at
 * creation so the manager can detect a removed or replaced player.
 */
using UnityEngine;

public class MapDeal {

    public MapDeal(GlobalPlayer player, int duration, WorldEvent worldEvent, MapDealsManager dealsManager) {

        this.Player = player;
        this.PlayerID = player.ID;
        this.PlayerProvince = player.CapialProvince;
        this.Duration = duration;
        this.CurrentEvent = worldEvent;
        this.DealsManager = dealsManager;
    }

    public GlobalPlayer Player { get; private set; }
    public int PlayerID {get; private set;}
    public ProvinceOnMap PlayerProvince { get; private set; }
    public int Duration { get; private set; }
    public WorldEvent CurrentEvent { get; private set; }
    public MapDealsManager DealsManager { get; private set; }

    public bool IsActive { get { return Duration > 0; } }

    public void NextDay() {

        Duration--;
    }

    public void Activate() {

        if((Player != null) && (CurrentEvent != null) && (DealsManager != null)) {

            DealsManager.ActivateDeal(this);
        }
    }
}
