/*
 * Holds the inspector references for the peace negotiation popup. These are three tabs; each
 * side's name, flag and exhaustion label; the war result slider and its text; the white peace
 * scores; the grid and prefab for proposition entries; the province selection controls; and the
 * check, accept and decline buttons. The code here only declares these references and an initially
 * empty list of proposition entries.
 */
using System.Collections.Generic;
using UnityEngine;


public class PeaceNegotiationView : PopupWidget
{   
    public TabButton firstTab;
    public TabButton secondTab;
    public TabButton thirdTab;
    public UILabel countryA;
    public UITexture countryAFlag;
    public UILabel countryAEuxhaution;
    public UILabel countryB;
    public UITexture countryBFlag;
    public UILabel countryBEuxhaution;
    public UISlider warResults;
    public UILabel warResultTextA;
    public GameObject whitePeaceRoot;
    public GameObject proposesRoot;
    public UILabel whitePeaceScoreA;
    public UILabel whitePeaceScoreB;
    public UIGrid propoitionList;

    public GameObject propositionPrefab;
    
    public UILabel needeScore;
    public UILabel badBoyToAdd;
    public UILabel needeScoreProvince;
    public UIButton provinceOkButton;
    public UIButton provinceCancelButton;
    public UILabel provinceSelectTitle;
    public GameObject provinceSelectRoot;
    public UIButton checkProposeButton;
    public UIButton acceptProposeButton;
    public UIButton declineProposeButton;

    private List<PropousePeaceEntries> propositions = new List<PropousePeaceEntries>();
}
