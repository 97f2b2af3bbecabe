/*
 * Serializable data for one tutorial page: graphics, a text key, and lists of arrow and lock ids.
 * The displayed text is filled in only when LoadLocalization looks the key up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class TutorialPage {

    [SerializeField]
    private Texture pageGraphics;

    [SerializeField]
    private Sprite pageSprite;

    [SerializeField]
    private string pageTextKey;

    public bool showInEditor;

    [SerializeField]
    private List<string> tutorialArrowIds = new List<string>();

    [SerializeField]
    private List<string> tutorialLockIds = new List<string>();

    public Texture PageGraphics
    {
        get { return pageGraphics; }
        set { pageGraphics = value; }
    }

    public Sprite PageSprite
    {
        get { return pageSprite; }
        set { pageSprite = value; }
    }

    /// <summary>
    /// Not serialized, so it stays null until LoadLocalization runs, and it must be reloaded after
    /// the key changes.
    /// </summary>
    public string PageText { get; private set; }

    public string PageTextKey
    {
        get { return pageTextKey; }
        set { pageTextKey = value; }
    }

    /// <summary>
    /// Getters hand out the stored list itself, so adding to it changes the page's data.
    /// </summary>
    public List<string> TutorialArrowId
    {
        get { return tutorialArrowIds; }
        set { tutorialArrowIds = value; }
    }

    public List<string> TutorialLockIds
    {
        get { return tutorialLockIds; }
        set { tutorialLockIds = value; }
    }

    public void LoadLocalization(LanguageManager languageManager)
    {
        PageText = languageManager.GetValue(PageTextKey);
    }
}
