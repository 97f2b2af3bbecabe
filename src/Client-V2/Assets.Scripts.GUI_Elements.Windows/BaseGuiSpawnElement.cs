/*
 * Base for menu elements spawned at a screen anchor. It exposes the serialized anchor and a
 * country-state flag. On Start it gives every dynamic-font UILabel in its hierarchy the global GUI
 * font. OnSpawn is an empty hook that subclasses override to register with the MainMenu.
 */
using System;
using UnityEngine;

public class BaseGuiSpawnElement : DailyUpdater 
{
    [SerializeField]
    private MainMenu.ScreenAnchor      palceToSpawn;

    [SerializeField]
    private Boolean                     chooseCountryStateElement;

    public MainMenu.ScreenAnchor PalceToSpawn
    {
        get { return palceToSpawn; }
    }

    public Boolean ChooseCountryStateElement
    {
        get { return chooseCountryStateElement; }
    }

    protected virtual void Start() 
    {
        SetupFonts( this.transform );
    }

    public virtual void OnSpawn( MainMenu mainMenu ) 
    {
    }

    protected void SetupFonts( Transform currentTransform ) 
    {
        var font = GlobalManager.Instance.guiFont;
        UILabel[] uiLabels = currentTransform.GetComponents<UILabel>();
        foreach ( var uiLabel in uiLabels ) 
        {
            // Only labels already using a dynamic true-type font are switched; labels without one,
            // or with a static font, keep theirs.
            if ( uiLabel != null && uiLabel.trueTypeFont != null && uiLabel.trueTypeFont.dynamic ) 
            {
                uiLabel.trueTypeFont = font;
            }
        }
        // Recurses depth-first, so every descendant is covered, not just direct children.
        for ( int i = 0; i < currentTransform.childCount; i++ ) 
        {
            SetupFonts( currentTransform.GetChild( i ) );
        }
    }
}
