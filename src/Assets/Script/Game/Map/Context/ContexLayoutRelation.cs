/*
 * Fills the relation part of a province's map context. At a capital province it shows the rounded
 * relation between the province's player and another player, a marker when that player is affected
 * by the casus belli resolution, and its block name with a leader marker. At any other province it
 * hides those parts. showContexRoot is set on each update and is what CanShowElement returns for
 * the main context root, so that root is only allowed for capitals.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ContexLayoutRelation : ContexLayoutBase
{
    public TextMeshPro relationNewNew;
    public GameObject relationObj;
    [Space]
    public GameObject inWar;

    public GameObject relationIcon;

    [Space]
    public Transform blockRoot;
    public TextMeshPro blockInfoNewNew;
    public Transform blockLeaderRoot;
    [Space]
    public Transform resolutionSprite;
    public MessageOnProvinceResolutionIcon resolutionPopup;

    /// <summary>
    /// Shared by every instance and reassigned on each Awake; resolutions is only filled when the
    /// global manager already exists at that moment.
    /// </summary>
    static GlobalManager globalMgr;
    static ResolutionsManager resolutions;

    protected override void Awake()
    {
        base.Awake();

        globalMgr = GlobalManager.Instance;
        if(globalMgr != null)
        {
            resolutions = globalMgr.resolutionsManager;
        }

        // A single space keeps the label non-empty until the first update writes the relation
        // value.
        SetLabelNewNewText(relationNewNew, " ");
    }

    public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        base.UpdatenContex(province, player, otherPlayer);

        // A null province or player leaves every element as the previous update left it.
        if (province == null || player == null)
            return;

        bool isCapital = province.IsCapitalProvince;
        bool haveBlock = player.MemberOfBlock != null;

        if(isCapital)
        {
            GlobalManager gmanager = GlobalManager.Instance;
            GlobalPlayer humanPlayer = gmanager.Player;
            bool looseResoult = GlobalManager.Instance.resolutionsManager.IsPlayerAffectByCasusBelliResolution(player);

            resolutionPopup.CurrProvince = province;
            showContexRoot = true;

            // With no other player given, the relation is measured against the human player.
            if (otherPlayer == null)
                otherPlayer = GlobalManager.Instance.Player;
            
            float relationValue = GlobalManager.Instance.relations.GetPlayerRelation(player, otherPlayer);
            // Rounded to a whole number before display, so a relation of 42.6 shows as 43.
            relationValue = Mathf.RoundToInt(relationValue);

            SetObjectActiveMesh(relationNewNew.gameObject, true);
            SetObjectActiveMesh(relationIcon, true);
            SetLabelNewNewText(relationNewNew, relationValue.ToString());

            bool isSamePlayer = player == otherPlayer;
            // A player compared with itself has no relation to show, so the relation object is
            // hidden. The activeSelf checks only call SetActive when the state actually changes.
            if(isSamePlayer && relationObj.activeSelf)
            {
                relationObj.SetActive(false);
            }
            else if(!isSamePlayer && !relationObj.activeSelf)
            {
                relationObj.SetActive(true);
            }

            // The marker appears only when the province's player is affected by the casus belli
            // resolution. resolutionPopup received the province above so that a click can name its
            // owner.
            SetObjectActiveMesh(resolutionSprite.gameObject, looseResoult);

            SetObjectActiveMesh(blockRoot.gameObject, haveBlock);
            SetObjectActiveMesh(blockInfoNewNew.gameObject, haveBlock);
            if (haveBlock)
            {
                // The leader marker is only updated while the player belongs to a block.
                bool isLeader = player.MemberOfBlock.IsPlayerLeader(player);

                SetObjectActiveMesh(blockLeaderRoot.gameObject, haveBlock && isLeader);
                SetLabelNewNewText(blockInfoNewNew, player.MemberOfBlock.BlockName);
            }
        }
        else
        {
            showContexRoot = false;
            SetObjectActiveMesh(relationNewNew.gameObject, false);
            SetObjectActiveMesh(relationIcon, false);
            SetObjectActiveMesh(resolutionSprite.gameObject, false);
            SetObjectActiveMesh(blockRoot.gameObject, false);
            SetObjectActiveMesh(blockInfoNewNew.gameObject, false);
        }
    }

    public override void SetupTextMaterial(Material textMaterial)
    {
        relationNewNew.fontMaterial = textMaterial;
    }

    /// <summary>
    /// Only the main context root is gated by showContexRoot; every other distance-hidden element
    /// may be shown.
    /// </summary>
    protected override bool CanShowElement(ContexHideDistanceElement element)
    {
        if(element.root == mainContexRoot)
        {
            return showContexRoot;
        }
        return true;
    }
}
