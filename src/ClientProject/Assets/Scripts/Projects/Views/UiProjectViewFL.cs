/*
 * Skins one project entry in the UI by its program state. SetState picks one of three serialized
 * sprite sets and swaps the background sprites only when the chosen set changes. A Ready entry
 * whose parent project is not Active gets the disabled set instead. While the entry stays Ready
 * with the ready set, it is tinted white or with the root's unable-to-activate colour, depending
 * on whether the player has the project's resources, and it is re-tinted only when that answer
 * changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiProjectViewFL : UiSingleProjectViewSimplified
{
    [Header("Background settings")]
    [SerializeField]
    private Image panelBackgroundImage;
    [SerializeField]
    private Image nameBackgroundImage;
    [SerializeField]
    private Image iconBackgroundImage;
    [SerializeField]
    private UiProjectViewFL.BackgroundSettings readySettings;
    [SerializeField]
    private UiProjectViewFL.BackgroundSettings activeSettings;
    [SerializeField]
    private UiProjectViewFL.BackgroundSettings disabledSettings;
    /// <summary>
    /// This call's resource check is compared with the previous one, so tinting runs only on a
    /// change.
    /// </summary>
    private bool projHaveResources = true;
    private bool prevProjHaveResources = true;

    /// <summary>
    /// Holds the last applied sprite set; comparing against it by reference skips repeated sprite
    /// assignment.
    /// </summary>
    private BackgroundSettings PreviousSettings { get; set; }

    /// <summary>
    /// firstTime forces a tint on the first Ready pass, even when both resource flags still hold
    /// their default true. afterChange makes the white reset on leaving that pass happen just once.
    /// </summary>
    private bool firstTime = true;
    private bool afterChange = true;

    protected override void SetState(Program.ProgramState state)
    {
        if(CurrentProject == null)
        {
            return;
        }
        BackgroundSettings settings = null;
        // States not listed here leave settings null, so the previously applied sprites stay.
        switch (state)
        {
            case Program.ProgramState.Ready:
            case Program.ProgramState.Inplementing:
                settings = readySettings;
                break;
            case Program.ProgramState.Cooldown:
            case Program.ProgramState.Disable:
                settings = disabledSettings;
                break;
            case Program.ProgramState.Active:
                settings = activeSettings;
                break;
        }

        // For example, a Ready child under a parent in Cooldown gets disabledSettings. Because
        // settings then no longer equals readySettings, the resource tint branch below is skipped
        // as well.
        if (settings == readySettings) {
            Project parent = CurrentProject.GetParentProject();
            if (parent != null && parent.State != Program.ProgramState.Active) {
                settings = disabledSettings;
            }
        }

        if (settings != null && settings != this.PreviousSettings)
        {
            settings.SetImages(panelBackgroundImage, nameBackgroundImage, iconBackgroundImage);
            this.PreviousSettings = settings;
        }

        CurrentProject.CheckPosiblesOfEnding();
        HandleCanBeDisabledIcon();

        if (state == Program.ProgramState.Ready && settings == readySettings)
        {

            projHaveResources = CurrentProject.HaveResources(GlobalManager.Instance.Player, null);

            if (projHaveResources != prevProjHaveResources || firstTime)
            {
                if (projHaveResources)
                {
                    ColorAllSprites(Color.white);
                }
                else
                {
                    ColorAllSprites(UnityUiRoot.Instance.unableToActivateProjectsColor);
                }
                firstTime = false;
            }

            prevProjHaveResources = projHaveResources;
            afterChange = true;
        }
        else
        {
            // Resets the tint to white once, and sets firstTime so the next Ready pass checks
            // resources and tints again.
            if (afterChange)
            {
                ColorAllSprites(Color.white);
                firstTime = true;
                afterChange = false;
            }
        }
        
    }

    private void ColorAllSprites(Color col)
    {

        projectNameLabel.color = col;
        projectIcon.color = col;
        panelBackgroundImage.color = col;
        nameBackgroundImage.color = col;
        iconBackgroundImage.color = col;

        if (effectsRegion != null)
        {
            // Passing true includes inactive children, and the region's own Image is included if
            // it has one.
            Image[] effects = effectsRegion.GetComponentsInChildren<Image>(true);

            foreach (Image i in effects)
            {
                i.color = col;
                Image smallIcon = i.gameObject.GetComponentInChildren<Image>();
                if (smallIcon != null)
                {
                    smallIcon.color = col;
                }
            }
        }
    }

    [Serializable]
    private class BackgroundSettings
    {
        [SerializeField]
        private Sprite panelBackground;
        [SerializeField]
        private Sprite nameBackground;
        [SerializeField]
        private Sprite iconBackground;

        /// <summary>
        /// Null targets are skipped, so an entry may leave any of the three images unassigned.
        /// </summary>
        public void SetImages(Image background, Image name, Image icon)
        {
            if (background != null)
            {
                background.sprite = panelBackground;
            }
            if (name != null)
            {
                name.sprite = nameBackground;
            }
            if (icon != null)
            {
                icon.sprite = iconBackground;
            }
        }

    }
}
