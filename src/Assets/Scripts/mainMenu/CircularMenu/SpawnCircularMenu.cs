/*
 * On spawn, gives both circular menus to the main menu and then links every tutorial button
 * beneath this object, including inactive ones.
 */
using UnityEngine;

public class SpawnCircularMenu : BaseGuiSpawnElement
{
    public CircularMenu circularMenu;

    public CircularMenu humanPlayerCircularMenu;

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.CircularMenu = circularMenu;
        mainMenu.HumanPlayercircularMenu = humanPlayerCircularMenu;
        LoadTutorialButtons();
    }

    private void LoadTutorialButtons()
    {
        // Passing true includes inactive children, so tutorial buttons on hidden menus are linked
        // too.
        UiTutorialButton[] buttons = GetComponentsInChildren<UiTutorialButton>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].LoadReferences();
        }
    }
}
