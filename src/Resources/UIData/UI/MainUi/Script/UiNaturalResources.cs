/*
 * Shows the current player's natural resources as three numbers: the total, the amount in use and
 * what remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNaturalResources : UiBasicView {
    [SerializeField]
    private Text resourcesAdd;
    [SerializeField]
    private Text resourcesTake;
    [SerializeField]
    private Text resourcesAviable;

    public override void UpdateMe() {
        int total = CurrentPlayer.Economy.NaturalResources.TotalResources;
        int used = CurrentPlayer.Economy.NaturalResources.ResourcesInUse;
        resourcesAdd.text = total.ToString();
        resourcesTake.text = used.ToString();
        // Available is total minus used, so 10 total with 4 in use shows 6; it goes negative if
        // use exceeds the total.
        resourcesAviable.text = (total - used).ToString();
    }
}
