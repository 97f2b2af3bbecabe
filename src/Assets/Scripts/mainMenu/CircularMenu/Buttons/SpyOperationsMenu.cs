/*
 * Always shows this submenu-opening button, whoever is selected.
 */
using UnityEngine;

public class SpyOperationsMenu : OpenMenuButton
{
    private bool inSameBlock;

    protected override void UpdateButtonState(UIButton button)
    {
        ShowInMenu = true;
    }
}
