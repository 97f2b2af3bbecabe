using UnityEngine;

// Handles opeing cirularWindow from other circlural window in circular manner
public class OpenMenuButton : CircleMenuButton
{
    [SerializeField]
    protected CircularMenu menuToOpen;

    public override void ButtonAction()
    {
        base.ButtonAction();
        if (IsForceDisabled)
        {
            return;
        }

        if (menuToOpen != null)
        {
            menuToOpen.ShowMenu(CurrentMenu.Position, false);
            CurrentMenu.HideMenu();
        }
    }
}
