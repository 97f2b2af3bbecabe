/*
 * Holds the Inspector references of the war theatre creation window: unit grid and prefab, time,
 * cost, space and delay labels, delay buttons and the transfer slider.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateWarTheatreWindow : BaseWarTheatreWindow
{
    public GameObject unitInTheatrePrefab;
    public UIGrid theatreUits;
    public UILabel totalTime;
    public UILabel moneyCost;
    public UILabel apCost;
    public UILabel avaiableSpace;

    public UILabel delayedTime;
    public UIButton addDelay;
    public UIButton substractDelay;

    public TheatreUnitTransferSlider unitSlider;

    private List<UnitInTheatre> unitsList = new List<UnitInTheatre>();
}
