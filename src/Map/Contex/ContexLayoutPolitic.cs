/*
 * Political overlay for a capital province, showing the player's block membership, a leader
 * marker, the block name and a casus belli resolution icon. Awake fills the static GlobalManager
 * and resolutions references that every instance shares. UpdatenContex shows parts only on a
 * capital whose player is in a block or affected by a casus belli resolution. Otherwise
 * HideElements clears them all and marks the main root empty.
 */
using TMPro;
using UnityEngine;

public class ContexLayoutPolitic : ContexLayoutBase
{
    public Transform blockRoot;
    public TextMeshPro blockInfoNewNew;
    public Transform blockLeaderRoot;

    [Space]
    public Transform resolutionSprite;
    public MessageOnProvinceResolutionIcon resolutionPopup;

    /// <summary>
    /// Static, so each instance's Awake overwrites the value for all of them.
    /// </summary>
    private static GlobalManager globalMgr = null;
    private static ResolutionsManager resolutions = null;

    protected override void Awake() {
        base.Awake();
        globalMgr = GlobalManager.Instance;
        if(globalMgr != null) {
            resolutions = globalMgr.resolutionsManager;
        }
        this.SetLabelNewNewText(this.blockInfoNewNew, " ");
    }

	public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
	{
        base.UpdatenContex(province, player, otherPlayer);

        // Unlike the commerce layout, missing input leaves every element as it was.
        if(province == null || player == null) {
            return;
        }

        bool isCapitalProvince = province.IsCapitalProvince;
        if (isCapitalProvince) {
            bool blockRelayted = player.MemberOfBlock != null;
            bool casusBelliInProgress = false;
            // Without a resolutions manager, the casus belli check is skipped and counts as false,
            // and the popup gets no province.
            if(resolutions != null) {
                casusBelliInProgress = resolutions.IsPlayerAffectByCasusBelliResolution(player);
                resolutionPopup.CurrProvince = province;
            }
            if (blockRelayted || casusBelliInProgress) {
                // Block parts follow membership alone, so a casus belli without a block hides them
                // and shows only the resolution sprite.
                SetObjectActiveMesh(blockRoot.gameObject, blockRelayted);
                SetObjectActiveMesh(blockInfoNewNew.gameObject, blockRelayted);
                if (blockRelayted) {
                    bool blockLeader = player.MemberOfBlock.IsPlayerLeader(player);
                    SetObjectActiveMesh(blockLeaderRoot.gameObject, blockRelayted && blockLeader);
                    this.SetLabelNewNewText(blockInfoNewNew, player.MemberOfBlock.BlockName);
                }

                SetObjectActiveMesh(resolutionSprite.gameObject, casusBelliInProgress);

                showContexRoot = true;
            }
            else {
                HideElements();
            }
        }
        else {
            HideElements();
        }
    }

    public override void SetupTextMaterial(Material textMaterial) {
        blockInfoNewNew.fontMaterial = textMaterial;
    }

    private void HideElements() {
        showContexRoot = false;
        SetObjectActiveMesh(blockRoot.gameObject, false);
        SetObjectActiveMesh(blockInfoNewNew.gameObject, false);
        SetObjectActiveMesh(resolutionSprite.gameObject, false);
        SetObjectActiveMesh(blockLeaderRoot.gameObject, false);
    }

    protected override bool CanShowElement(ContexHideDistanceElement element) {
        if (element.root == mainContexRoot) {
            return showContexRoot;
        }

        return true;
    }
}
