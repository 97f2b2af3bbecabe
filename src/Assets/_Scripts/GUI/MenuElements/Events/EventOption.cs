/*
 * Shows one choice of a world event. Setting CurrentEventOption fills the text and a pooled set of
 * effect icons, which appear only when the event belongs to the local player and are all hidden
 * otherwise. The pool only grows, and icons beyond the effect count are hidden. SelectOption
 * forwards the choice to the owning EventWindow, which must be assigned before an option is
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventOption : BaseGuiSpawnElement
{
    private WorldEventOption currentEventOption;
    private EventWindow eventWindow;

    public UILabel optionText;
    public UIGrid effectRoot;
    public EffectIcon effectIconPrefab;

    private List<EffectIcon> effectIcons = new List<EffectIcon>();

    public WorldEventOption CurrentEventOption
    {
        get { return currentEventOption; }
        set
        {
            currentEventOption = value;
            LoadOption();
        }
    }

    public EventWindow EventWindow
    {
        get { return eventWindow; }
        set { eventWindow = value; }
    }

    protected override void Start()
    {
        base.Start();
        SetupFonts(transform);
    }

    private void LoadOption()
    {
        optionText.text = CurrentEventOption.interialText;
        
        // Reads the window's current event, so EventWindow must already be set.
        if (EventWindow.CurrEvent.eventPlayer == GlobalManager.Instance.Player)
        {
            // For example, 2 icons and 5 effects adds 3; with 1 effect, the other icons are hidden
            // below.
            if (effectIcons.Count < CurrentEventOption.effects.Count)
                AddEffects(CurrentEventOption.effects.Count - effectIcons.Count);

            for (int i = 0; i < effectIcons.Count; i++)
            {
                if (i < CurrentEventOption.effects.Count)
                {
                    var effect = CurrentEventOption.effects[i];
                    effectIcons[i].gameObject.SetActive(true);
                    effectIcons[i].LoadEffect(effect, false);
                    // Effects that are not one-off get a localized temporary marker appended after
                    // LoadEffect writes the value.
                    if (effect.Behaviour != EffectValue.EffBehaviour.applyOnce)
                        effectIcons[i].effectValue.text += string.Format(" ({0})", LanguageManager.Instance.GetValue("TEMPORARY"));
                }
                else
                {
                    effectIcons[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            foreach (var icon in effectIcons)
            {
                icon.gameObject.SetActive(false);
            }
        }
        // The grid lays the icons out again whichever branch ran.
        effectRoot.repositionNow = true;
    }

    public void SelectOption()
    {
        EventWindow.SelectOption(CurrentEventOption);

    }
private void AddEffects(int nr)
    {
        for (int i = 0; i < nr; i++)
        {
            AddEffect();
        }
    }

    private void AddEffect()
    {
        // New icons start inactive; LoadOption activates the ones it needs.
        GameObject newObject = NGUITools.AddChild(effectRoot.gameObject, effectIconPrefab.gameObject);
        EffectIcon newOption = newObject.GetComponent<EffectIcon>();
        newOption.gameObject.SetActive(false);
        effectIcons.Add(newOption);
        effectRoot.repositionNow = true;
    }
}
