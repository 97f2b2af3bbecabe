/*
 * Acts as a concrete pop-up that registers itself on the main menu as either its OK pop-up or its
 * yes/no pop-up, depending on isYesNoPopup.
 */
using UnityEngine;
using System;

public class PopupWindow : PopupWidget
{

    public bool isYesNoPopup;

    public UILabel desc;
    public override void OnSpawn(MainMenu mainMenu)
    {
        if (!isYesNoPopup)
            mainMenu.OkPopup = this;
        else
            mainMenu.YesNoPopup = this;
    }


    protected override void Start()
    {
        OnStart();
    }

    public void ShowOkPopup(Action YesAction, string title, string description, bool pause)
    {
        // Description and pause flag are set before Show, which writes the title into the title
        // label; the OK variant passes no no-action.
        desc.text = description;
        this.PauseGame = pause;
        Show(YesAction, null, title);
    }

    public void ShowYesNoPopup(Action YesAction, Action NoAction, string title, string description, bool pause)
    {
        desc.text = description;
        this.PauseGame = pause;
        Show(YesAction, NoAction, title);
    }
}
