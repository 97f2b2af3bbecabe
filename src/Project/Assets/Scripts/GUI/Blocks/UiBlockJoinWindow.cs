/*
 * A confirmation window for block operations: creating, inviting to, joining, leaving, or removing
 * a country from a block. ShowBlockWindow stores the operation data and picks a join layout or a
 * leave layout from the operation type, fills the labels and then shows the window. The join
 * layout colors requirement and cost labels red or white, and shows when joining becomes
 * available. The leave layout shows maintenance as savings and the relation penalty.
 * BlockOperationAccept applies the stored operation through the block manager only if the data
 * allows it, then hides the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiBlockJoinWindow : UiBaseWindow
{
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Text yesButtonText;
    [SerializeField]
    private Text blockWindowTitle;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Text relation;
    [SerializeField]
    private Text supremancy;
    [SerializeField]
    private GameObject costNode;
    [SerializeField]
    private Text joinApCost;
    [SerializeField]
    private Text joinMoneyCost;
    [SerializeField]
    private Text maintenceApCost;
    [SerializeField]
    private Text maintenceMoneyCost;
    [SerializeField]
    private Text dateWhenJoiningBeAviable;
    [SerializeField]
    private Text requirementsOrEffectsLabel;
    // Objects to hide when leaving block.
    [SerializeField]
    private List<GameObject> objectToHideOnLeaveBlock;

    /// <summary>
    /// Replaced by every ShowBlockWindow call and read later by BlockOperationAccept.
    /// </summary>
    private BlockManager.BlockOperationData blockData;

    [SerializeField]
    private string inviteToBlockKey = "INVITE_TO_BLOCK";
    [SerializeField]
    private string removeFromBlockKey = "REMOVE_FROM_BLOCK";
    [SerializeField]
    private string leaveBlockKey = "LEAVE_BLOCK";
    [SerializeField]
    private string requirementsKey = "INVITE_TO_BLOCK_REQUIREMENTS";
    [SerializeField]
    private string effectsKey = "REMOVE_FROM_BLOCK_EFFECTS";

    public BlockManager.BlockOperationData BlockData
    {
        get
        {
            return blockData;
        }
    }

    public override void OnSpawn()
    {
        // Registering here lets other code reach this window through UnityUiRoot.BlockJoiWindow.
        UnityUiRoot.Instance.BlockJoiWindow = this;
    }

    /// <summary>
    /// Join to Block and joining to Block operations was accepted.
    /// </summary>
    public void BlockOperationAccept()
    {
        BlockManager manager = GlobalManager.Instance.blocks;
        // The window closes whether or not the operation was applied.
        if (blockData != null && blockData.AllowToApplyOperation)
        {
            manager.DoBlockOperation(blockData.playerWhoWantBlockOpertion, blockData.playerMemberOfBlock, blockData.operationType, false);
        }
        HideWindow();
    }

    /// <summary>
    /// Show window for for specific block join operation.
    /// </summary>
    /// <param name="blockOperationData"></param>
    public void ShowBlockWindow(BlockManager.BlockOperationData blockOperationData)
    {
        LanguageManager lang = LanguageManager.Instance;
        blockData = blockOperationData;
        // blockData is already replaced before this check, so nothing is shown for null or
        // NoneAllowed while the stored data still changes.
        if (blockData == null || blockData.operationType == BlockManager.BlockOperation.NoneAllowed)
        {
            return;
        }
        switch (blockData.operationType)
        {
            case BlockManager.BlockOperation.CreateNew:
            case BlockManager.BlockOperation.InviteTo:
            case BlockManager.BlockOperation.JoinTo:
                // The caption comes from the fixed key "INVITE", not from the serialized keys.
                yesButtonText.text = lang.GetValue("INVITE");
                JoinWindow();
                break;
            case BlockManager.BlockOperation.LeaveFrom:
            case BlockManager.BlockOperation.DetachFrom:
            // Any operation type not listed above falls through to the leave layout.
            default:
                yesButtonText.text = lang.GetValue("DETACH");
                LeaveWindow();
                break;
        }
    }

    // Join window.
    private void JoinWindow()
    {
        // The block named in the text is the target's block, or the requester's block when the
        // target has none.
        Block joinBlock = blockData.playerMemberOfBlock.MemberOfBlock;
        if (joinBlock == null)
        {
            joinBlock = blockData.playerWhoWantBlockOpertion.MemberOfBlock;
        }
        // Show additional UI only if this is create new block or invite to block.
        if (blockData.operationType == BlockManager.BlockOperation.CreateNew || blockData.operationType == BlockManager.BlockOperation.InviteTo)
            costNode.SetActive(true);
        else
            costNode.SetActive(false);

        // Relation is floored before the comparison: 49.8 becomes 49, so a requirement of 50 shows
        // "49/50" in red.
        int relationRound = Mathf.FloorToInt(blockData.relation);
        // Set color of relation label.
        SetupRequireLabel(relation, relationRound >= blockData.requireRelation);
        // Set color of supreamcy label.
        SetupRequireLabel(supremancy, blockData.ownedArmy >= blockData.neededArmy);
        // Join costs are checked against the requesting player's own money and action points.
        SetupResourcesLabels(blockData.playerWhoWantBlockOpertion, joinMoneyCost, joinApCost, blockData.joinMoneyCost, blockData.joinApCost);
        // Set Window for Invite Mode.
        SetWindowAsInvite(true);

        relation.text = string.Format("{0}/{1}", relationRound.ToString(), blockData.requireRelation.ToString());

        supremancy.text = string.Format("{0}/{1}", blockData.ownedArmy.ToString(), blockData.neededArmy.ToString());
        maintenceApCost.text = blockData.maintanceApCost.ToString();
        maintenceMoneyCost.text = blockData.maintanceMoneyCost.ToString();

        LanguageManager lang = LanguageManager.Instance;
        // If neither player is in a block, the requester's country name stands in as the block
        // name in the description.
        string countryName = blockData.playerMemberOfBlock.Country.interialName;
        string joinBlockName = blockData.playerWhoWantBlockOpertion.Country.interialName;
        if (joinBlock != null)
        {
            joinBlockName = joinBlock.BlockName;
        }
        // Set are to aviable to join block opearation.
        bool isJoiningToBlockAvailable = blockData.playerWhoWantBlockOpertion.IsJoiningToBlockAvailable();
        // Set visibility.
        dateWhenJoiningBeAviable.transform.parent.gameObject.SetActive(!isJoiningToBlockAvailable);
        // The date row is shown only while the requester cannot join yet, and the date is looked
        // up from the day stored on that player.
        if (!isJoiningToBlockAvailable)
        {
            dateWhenJoiningBeAviable.text = GlobalManager.Instance.timer.GetDateInSpecificDay(blockData.playerWhoWantBlockOpertion.DayWhenJoiningToBlockWillBeAvailable);
        }

        // The confirm button follows AllowToApplyOperation, and BlockOperationAccept checks the
        // same flag again.
        if (!blockData.AllowToApplyOperation)
        {
            SetConfirmButtonActive(false);
        }
        else
        {
            SetConfirmButtonActive(true);
        }

        string inviteToBlockString = lang.GetValue(inviteToBlockKey);

        // The localized string expects {0} as the target country and {1} as the block name.
        description.text = string.Format(inviteToBlockString, countryName, joinBlockName);

        Show();
    }

    // Leave window.
    private void LeaveWindow()
    {
        // Set Window for Leave Mode.
        SetWindowAsInvite(false);
        LanguageManager lang = LanguageManager.Instance;
        if (blockData.operationType == BlockManager.BlockOperation.LeaveFrom)
        {
            // LeaveFrom names the requester's own block, so the requester must be in a block here.
            description.text = string.Format(lang.GetValue(leaveBlockKey), blockData.playerWhoWantBlockOpertion.MemberOfBlock.BlockName);
        }
        else
        {
            // Removal names the member country and the block carried in the operation data.
            description.text = string.Format(lang.GetValue(removeFromBlockKey), blockData.playerMemberOfBlock.Country.interialName, blockData.block.BlockName);
        }
        // In this layout costs are shown as savings, e.g. a maintenance cost of 5 shows as "-5".
        maintenceApCost.text = "-" + blockData.maintanceApCost.ToString();
        maintenceMoneyCost.text = "-" + blockData.maintanceMoneyCost.ToString();
        // The relation change comes from the relations manager's join/leave setting rather than
        // from the operation data.
        relation.text = "-" + GlobalManager.Instance.relations.joinLeaveBlockRelationsLeader.ToString();
        // The leave layout always enables the button, but BlockOperationAccept still skips the
        // operation unless the data allows it.
        SetConfirmButtonActive(true);
        Show();
    }

    // Setup window as invite for join.
    private void SetWindowAsInvite(bool isInvite)
    {
        ShowAdditionalInfo(isInvite);
        LanguageManager lang = LanguageManager.Instance;
        if (isInvite)
        {
            requirementsOrEffectsLabel.text = lang.GetValue(requirementsKey);
            // The whole parent row holding the supremacy label is toggled, so its caption hides
            // along with it.
            supremancy.transform.parent.gameObject.SetActive(true);
        }            
        else
        {
            requirementsOrEffectsLabel.text = lang.GetValue(effectsKey);
            supremancy.transform.parent.gameObject.SetActive(false);
        }          
    }

    // Show additional notes.
    private void ShowAdditionalInfo(bool show)
    {
        // Every listed object follows the mode: shown for invites and hidden when leaving.
        foreach (GameObject go in objectToHideOnLeaveBlock)
        {
            go.SetActive(show);
        }
    }

    // Activat and deactivate confirm buttons.
    private void SetConfirmButtonActive(bool active)
    {
        if (!active)
        {
            yesButton.targetGraphic.color = Color.gray;
        }
        else
        {
            yesButton.targetGraphic.color = Color.white;
        }
        // Disabling the Button component stops it handling clicks; the gray color is set by hand
        // because interactable is left unchanged.
        yesButton.enabled = active;
    }

    /// <summary>
    /// Change color of label based on the resources availability
    /// </summary>
    /// <param name="label"></param>
    /// <param name="allow"></param>
    public void SetupRequireLabel(Text label, bool allow)
    {
        if (allow)
        {
            label.color = Color.white;
        }
        else
        {
            label.color = Color.red;
        }
    }

    /// <summary>
    /// Update resources and cost labels
    /// </summary>
    /// <param name="player"></param>
    /// <param name="moneyResources"></param>
    /// <param name="apResources"></param>
    /// <param name="neededMoney"></param>
    /// <param name="neededAp"></param>
    public void SetupResourcesLabels(GlobalPlayer player, Text moneyResources, Text apResources, int neededMoney, int neededAp)
    {
        // The shown amount is capped at the amount needed: money 300 against 200 shows "200/200"
        // in white, and money 150 shows "150/200" in red.
        int moneyLabel = Mathf.Min(player.Economy.Money.ParameterValue, neededMoney);
        int apLabel = Mathf.Min(player.ActionPoints.ParameterValue, neededAp);

        if (player.ActionPoints.ParameterValue < neededAp)
        {
            apResources.color = Color.red;
        }
        else
        {
            apResources.color = Color.white;
        }

        if (player.Economy.Money.ParameterValue < neededMoney)
        {
            moneyResources.color = Color.red;
        }
        else
        {
            moneyResources.color = Color.white;
        }

        apResources.text = string.Format("{0}/{1}", apLabel.ToString(), neededAp.ToString());
        moneyResources.text = string.Format("{0}/{1}", moneyLabel.ToString(), neededMoney.ToString());
    }
}
