/*
 * Circular-menu button for block membership between the human player and the selected player.
 * UpdateButtonState runs each frame through the base Update. It asks the block manager which
 * operation applies and decides visibility from both players' blocks. It then prepares either an
 * invite view (enable state, cooldown date, success percentage, action point check) or a remove
 * view, and stores the operation and tooltip text in fields. ButtonAction hands that stored
 * operation to the block window, and SetupTooltip reuses tooltipText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Boton del circulo del menu del bloque.
/// </summary>
public class UiCircleBlock : UiCircleMenuButton
{
	// Vars
    [SerializeField]
    private GameObject addToBlockElement;
    [SerializeField]
    private GameObject removeFromBlockElement;
    [SerializeField]
    private Text probabilityLabel;
    [SerializeField]
    private Text dateLabel;
    [SerializeField]
    private string relationKey = "RELATION";
    [SerializeField]
    private string noAPKey = "NO_ACTION_POINTS";
    [SerializeField]
    private string militaryKey = "MILITARY";
    [SerializeField]
    private Sprite relationIcon;
    [SerializeField]
    private Sprite noAPIcon;
    [SerializeField]
    private Sprite militaryIcon;
    [SerializeField]
    private string inviteToBlockKey = "INVITE_TO_BLOCK";
    [SerializeField]
    private string removeFromBlockKey = "REMOVE_FROM_BLOCK";
    /// <summary>
    /// Set by UpdateButtonState and read by ButtonAction, so a click uses the operation from the
    /// latest state update.
    /// </summary>
    private BlockManager.BlockOperation blockOperation;
    /// <summary>
    /// Localized lazily on the first state update and reused afterwards.
    /// </summary>
    private string blockCooldownText;
    private string tooltipText;

    // Metodos

    public override void ButtonAction()
	{
		base.ButtonAction();
		
		// Returns after the base click sound but before hiding the menu, so a force-disabled
		// button leaves the menu open.
		if (IsForceDisabled)
		{
			return;
		}
		
		if (IsPlayerSelected)
        {
            CurrentGlobalManager.blocks.ShowBlockWindow(Player, SelectedPlayer, blockOperation);
        }
		CurrentMenu.HideMenu();
	}

	protected override void UpdateButtonState()
	{
        BlockManager blockManager = CurrentGlobalManager.blocks;
        blockOperation = blockManager.GetBlockOperationFromPlayers(Player, SelectedPlayer);

        if (blockCooldownText == null)
        {
            blockCooldownText = LanguageManager.Instance.GetValue("DAYS_WHEN_BE_READY");
        }

		// Without a selected player, ShowInMenu is not recomputed and keeps its previous value.
		if (IsPlayerSelected)
        {
            // El pais que queremos afectar o el pais principal no puede estar en un bloque
            Block playerActionBlock = Player.MemberOfBlock;
            Block selectedPlayerMemberBlock = SelectedPlayer.MemberOfBlock;
			// Visible when the selected player has no block or shares the human player's block. If
			// the human player is in a block, one of the two players must also be its leader. For
			// example, a selected player in another block hides the button.
			ShowInMenu = selectedPlayerMemberBlock == null || selectedPlayerMemberBlock == playerActionBlock;

            // Si estamos en el mismo bloque que el pais principal
            if (ShowInMenu && playerActionBlock != null)
            {
                // Solo podremos quitar a los miembros seleccionados o sacarnos de la lista si somos nosotros
                ShowInMenu = playerActionBlock.Leader == Player || playerActionBlock.Leader == SelectedPlayer;
            }
        }

        if (ShowInMenu) 
        {
            // True leads to the invite view with the add element, probability and cooldown. False
            // leads to the remove view, which sets IsEnabled to true.
            if (blockManager.OperationSuccesDependentToOtherPlayer(blockOperation))
            {
                // Miramos si queremos unirnos al bloque
                // Deshabilitamos el boton si el jugador no quiere unirse al bloque
                IsEnabled = blockManager.IsPlayerWantToJoinToBlock(Player, SelectedPlayer);
                bool isJoinAvailable = Player.IsJoiningToBlockAvailable();

                dateLabel.gameObject.SetActive(!isJoinAvailable);
                if (!isJoinAvailable)
                {
                    // Enseñamos la fecha a la que al menos puede invitar
                    int currTime = GlobalManager.Instance.timer.CurrTime;
                    // Shows the days left, e.g. a join day of 120 with current time 100 gives "20"
                    // followed by the localized cooldown text.
                    string timeLabel = string.Format("{0} {1}", Player.DayWhenJoiningToBlockWillBeAvailable - currTime, blockCooldownText);
                    dateLabel.text = timeLabel;
                }

                // Quitamos el boton si no tenemos suficientes action points
                if (Player.ActionPoints.ParameterValue < blockManager.creationAPtCost)
                {
                    // This overrides the join-wish result: too few action points disable the
                    // button whatever the other player wants.
                    IsEnabled = false;
                }

                SetProbabilityLabel(blockManager);
                addToBlockElement.SetActive(true);
                removeFromBlockElement.SetActive(false);

                string tooltipLine = LanguageManager.Instance.GetValue(inviteToBlockKey);
				// Placeholder {0} gets the selected country's name and {1} the human player's.
				tooltipText = string.Format(tooltipLine, SelectedPlayer.Country.interialName, Player.Country.interialName);
			}
            else
            {
                IsEnabled = true;
                dateLabel.gameObject.SetActive(false);
                probabilityLabel.gameObject.SetActive(false);
                addToBlockElement.SetActive(false);
                removeFromBlockElement.SetActive(true);

                string tooltipLine = LanguageManager.Instance.GetValue(removeFromBlockKey);
                // Here {1} takes the human player's block name, so this branch expects
                // Player.MemberOfBlock to be set.
                tooltipText = string.Format(tooltipLine, SelectedPlayer.Country.interialName, Player.MemberOfBlock.BlockName);
            }
		}	
	}

	/// <summary>
	/// Builds the tooltip without calling the base version: title line, basic text, then
	/// tooltipText from the last state update. Only when the button is shown but disabled does it
	/// add one line per unmet requirement.
	/// </summary>
	protected override bool SetupTooltip ()
	{
        // Creamos el tooltip
        CurrTooltip.Clear();
        CurrTooltip.SetLine(null, null);
        CurrTooltip.AddLine(TooltipBasicText, null, false);

        // Añadimos la linea descriptiva
        CurrTooltip.AddLine(tooltipText, null, false);

        BlockManager blockManager = CurrentGlobalManager.blocks;
        LanguageManager langManager = LanguageManager.Instance;

        if (ShowInMenu && !IsEnabled)
        {
            // Comprobamos que tenemos suficientes relaciones
            float relation = GlobalManager.Instance.relations.GetPlayerRelation(Player, SelectedPlayer);
            // Default relation threshold, replaced by the block's own minimum when the human
            // player belongs to a block.
            float neededRelation = blockManager.jointToNeededRelation;
            Block block = Player.MemberOfBlock;
            if (block != null)
            {
                neededRelation = block.MinimumNeededRelation;
            }

            if (relation < neededRelation)
            {
                // The relation is floored for display, e.g. 24.8 against a need of 30 shows "24 /
                // 30".
                CurrTooltip.AddLine(string.Format("{0} {1} / {2}", langManager.GetValue(relationKey), Mathf.FloorToInt(relation).ToString(), neededRelation.ToString("F0")), relationIcon, true);
            }

            // Comprobamos que tenemos suficientes action points
            int apCost = blockManager.creationAPtCost;
            // Clamped to 0..cost, e.g. -3 points with cost 5 shows "0 / 5". A value of 7 becomes 5
            // and adds no line.
            int currAPAmount = Mathf.Clamp(Player.ActionPoints.ParameterValue, 0, apCost);
            if (currAPAmount < apCost)
            {
                string noAPText = langManager.GetValue(noAPKey);
                CurrTooltip.AddLine(string.Format("{0} {1} / {2}", noAPText, currAPAmount, apCost), noAPIcon, true);
            }

            // Comprobamos que tenemos suficiente poder militar
            int currMilitary = Player.Army.ArmyPower.ParameterValue;
            int requiredMilitary = blockManager.GetArmySizeNeededToJoin(SelectedPlayer, Player);
            if (currMilitary < requiredMilitary)
            {
                CurrTooltip.AddLine(string.Format("{0} {1} / {2}", langManager.GetValue(militaryKey), currMilitary.ToString(), requiredMilitary.ToString()), militaryIcon, true);
            }
        }

        return true;
	}

    private void SetProbabilityLabel(BlockManager blockManager)
    {
        probabilityLabel.gameObject.SetActive(true);

        float probability = blockManager.GetSuccessProbability(Player, SelectedPlayer);

        int finalValue = 0;
        // Any value strictly between 0 and 1 shows as 1%, so a small nonzero chance never reads
        // 0%. Other values are rounded, e.g. 57.6 gives 58%.
        if (probability > 0f && probability < 1f)
        {
            finalValue = 1;
        }
        else
        {
            finalValue = Mathf.RoundToInt(probability);
        }

        probabilityLabel.text = finalValue.ToString() + '%';
    }
}
