/*
 * Popup that asks a player who joined a block what to do with their running wars. ShowWindow
 * stores the player and block, fills in the localized title and text, and shows a stacked
 * background blend. ResetTheatre resets theatres for the human player and reopens the theatre
 * window of each started player war. EndWars ends each running war through the block manager. Both
 * handlers close the popup and the blend.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiJoinToBockDuringWar : UiBaseWindow {

    [SerializeField]
    protected Text popupTitle;

    [SerializeField]
    protected Text popupText;

    private BlockManager blockMgr;

    private GlobalPlayer currPlayer;
    private Block currBlock;

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.JoinToBockDuringWar = this;
    }

  
    public void ShowWindow(GlobalPlayer player, Block block)
    {
        this.blockMgr = GlobalManager.Instance.blocks;
        this.currPlayer = player;
        this.currBlock = block;

        LanguageManager langMgr = LanguageManager.Instance;

        string title = langMgr.GetValue(blockMgr.WhatToDoWithWarsTitle);
		// The localized title is a format string: {0} takes the country name and {1} the block
		// name.
		title = string.Format(title, player.Country.interialName, block.BlockName);

        string text = langMgr.GetValue(blockMgr.WhatToDoWithWarsText);

        popupTitle.text = title;
        popupText.text = text;

        Show();

        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    public void ResetTheatre()
    {
        if (currPlayer != null)
        {
            blockMgr.ResetTheatresWithHuman(currPlayer);
        }

        HideWindow();
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();

		foreach (var item in this.currPlayer.RunningWars) {
			if (item.IsPlayerWar && item.Theatre != null && item.Theatre.TheatreState == TheatreOfWar.State.WasStarted) {
				UnityUiRoot.Instance.RunningTheatreWindow.Show(item.Theatre);
			}
		}
        
    }

    public void EndWars()
    {
        if (currPlayer != null && currBlock != null)
        {
            // Walks from the end so the loop stays valid if a call removes the current war from
            // RunningWars.
            for (int i = currPlayer.RunningWars.Count - 1; i >= 0; i--)
            {
                War war = currPlayer.RunningWars[i];

                if (war != null)
                {
					blockMgr.EndWarByJointToBlockByPlayerDecision(war, currPlayer);
                }
            }
        }

        HideWindow();
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }
}
