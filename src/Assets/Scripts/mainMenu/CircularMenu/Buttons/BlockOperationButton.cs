/*
 * Offers joining or leaving a block with the selected player from the circular menu.
 * UpdateButtonState runs first. It works out the block operation for the player pair, decides
 * visibility and enabled state, and picks the "add" or "remove" texture. ButtonAction later passes
 * that stored operation to the block window, so it relies on the state having been refreshed
 * beforehand. UpdateButtonTooltip lists each unmet requirement (relation, action points, army
 * power), and only while the button is visible but disabled.
 */
using UnityEngine;

public class BlockOperationButton : CircleMenuButton
{
    [SerializeField]
    private GameObject addToBlockTexture;

    [SerializeField]
    private GameObject removeFromBlockTexture;

    [SerializeField]
    private UILabel probabilityLabel;

    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private string relationKey = "RELATION";

    [SerializeField]
    private string noAPKey = "NO_ACTION_POINTS";

    [SerializeField]
    private string militaryKey = "MILITARY";

    /// <summary>
    /// Written by UpdateButtonState and read by ButtonAction; until a state update has run it holds
    /// the default enum value.
    /// </summary>
    private BlockManager.BlockOperation blockOperation;

    public override void ButtonAction()
    {
        base.ButtonAction();
        if (IsForceDisabled)
        {
            return;
        }

        if (IsPlayerSelected)
        {
            // When no player is selected, the menu is still hidden but no window opens.
            CurrentGlobalManager.blocks.ShowBlockWindow(Player, SelectedPlayer, blockOperation);
        }

        CurrentMenu.HideMenu();
    }

    protected override void UpdateButtonTooltip(TooltipsDescription tooltip)
    {
        BlockManager blockManager = CurrentGlobalManager.blocks;
        LanguageManager langManager = LanguageManager.Instance;

        tooltip.SetText(string.Empty);
        if (ShowInMenu && !IsEnabled)
        {
            float playerRelation = GlobalManager.Instance.relations.GetPlayerRelation(Player, SelectedPlayer);
            // Falls back to the manager's general joining threshold when the player is not in a
            // block; otherwise the current block's own minimum overrides it.
            float relationNeeded = blockManager.jointToNeededRelation;
            Block currentBlock = Player.MemberOfBlock;
            if (currentBlock != null)
            {
                relationNeeded = currentBlock.MinimumNeededRelation;
            }

            if (playerRelation < relationNeeded)
            {
                tooltip.AddText($"{langManager.GetValue(relationKey)} {Mathf.FloorToInt(playerRelation)} / {relationNeeded.ToString("F0")}", true);
            }

            int creationApNeeded = blockManager.creationAPtCost;
            // Clamped to 0..cost so the text never shows a negative value or more than the cost.
            // With cost 5, 3 AP shows "3/5" and -2 AP shows "0/5"; 7 AP stays 5 and adds no line.
            int playerAp = Mathf.Clamp(Player.ActionPoints.ParameterValue, 0, creationApNeeded);
            if (playerAp < creationApNeeded)
            {
                string noActionPoint = langManager.GetValue(noAPKey);
                tooltip.AddText($"{noActionPoint} {playerAp}/{creationApNeeded}", true);
            }

            int playerArmyPower = Player.Army.ArmyPower.ParameterValue;
            int armyPowerNeded = blockManager.GetArmySizeNeededToJoin(SelectedPlayer, Player);
            if (playerArmyPower < armyPowerNeded)
            {
                tooltip.AddText($"{langManager.GetValue(militaryKey)} {playerArmyPower} / {armyPowerNeded}", true);
            }
        }
    }

    protected override void UpdateButtonState(UIButton button)
    {
        BlockManager blockManager = CurrentGlobalManager.blocks;
        blockOperation = blockManager.GetBlockOperationFromPlayers(Player, SelectedPlayer);
        if (IsPlayerSelected)
        {
            Block currBlockPlayer = Player.MemberOfBlock;
            Block currBlockUnderCursor = SelectedPlayer.MemberOfBlock;
            // Shown only when the target is in no block or in the player's own block.
            ShowInMenu = currBlockUnderCursor == null || currBlockUnderCursor == currBlockPlayer;
            if (ShowInMenu && currBlockPlayer != null)
            {
                // Inside a shared block, only a pair that includes the block's leader gets the
                // button.
                ShowInMenu = currBlockPlayer.Leader == Player || currBlockPlayer.Leader == SelectedPlayer;
            }
        }

        if (ShowInMenu)
        {
            // Operations that need the other player's consent show the "add" texture and the
            // success chance; other operations show the "remove" texture and are always enabled.
            if (blockManager.OperationSuccesDependentToOtherPlayer(blockOperation))
            {
                IsEnabled = blockManager.IsPlayerWantToJoinToBlock(Player, SelectedPlayer);
                bool available = Player.IsJoiningToBlockAvailable();
                // The date label appears only while joining is not yet available, and shows the
                // day it becomes available. It does not feed into IsEnabled.
                dateLabel.gameObject.SetActive(!available);
                if (!available)
                {
                    dateLabel.text = GlobalManager.Instance.timer.GetDateInSpecificDay(Player.DayWhenJoiningToBlockWillBeAvailable);
                }

                // Too few action points disables the button even when the other player is willing.
                if (Player.ActionPoints.ParameterValue < blockManager.creationAPtCost)
                {
                    IsEnabled = false;
                }

                SetProbabilityLabel(blockManager);
                addToBlockTexture.SetActive(true);
                removeFromBlockTexture.SetActive(false);
            }
            else
            {
                IsEnabled = true;
                dateLabel.gameObject.SetActive(false);
                probabilityLabel.gameObject.SetActive(false);
                addToBlockTexture.SetActive(false);
                removeFromBlockTexture.SetActive(true);
            }
        }
    }

    private void SetProbabilityLabel(BlockManager blockManager)
    {
        // The label is hidden while the button is disabled, so SetProbabilityLabel must run after
        // IsEnabled is final.
        probabilityLabel.gameObject.SetActive(IsEnabled);
        if (IsEnabled)
        {
            float probability = blockManager.GetSuccessProbability(Player, SelectedPlayer);
            int value = 0;
            // Any chance strictly between 0 and 1 shows as "1%", so a small nonzero chance never
            // reads as zero. Other values are rounded: 0.3 gives "1%", 42.6 gives "43%", and 0
            // gives "0%".
            if (probability > 0 && probability < 1)
            {
                value = 1;
            }
            else
            {
                value = Mathf.RoundToInt(probability);
            }

            probabilityLabel.text = string.Format("{0}%", value.ToString());
        }
    }
}
