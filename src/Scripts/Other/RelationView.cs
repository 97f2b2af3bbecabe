/*
 * Shows the relation between the player selected on the map and the local player. It falls back to
 * the local player when nothing is selected.
 */
using UnityEngine;

public class RelationView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel label;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        GlobalPlayer pPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        if (pPlayer == null)
        {
            pPlayer = GlobalManager.Instance.Player;
        }

        // There is no relation of the local player with itself, so the label is hidden.
        if (pPlayer == GlobalManager.Instance.Player)
        {
            label.gameObject.SetActive(false);
        }
        else
        {
            label.gameObject.SetActive(true);
            float val = GlobalManager.Instance.relations.GetPlayerRelation(pPlayer, GlobalManager.Instance.Player);
            // FloorToInt rounds down, so 42.9 shows as 42 and -3.2 shows as -4.
            label.text = Mathf.FloorToInt(val).ToString();
        }
    }
    #endregion
}
