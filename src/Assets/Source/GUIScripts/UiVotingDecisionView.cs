/*
 * Shows one voting option: assigning CurrentEventOption writes the option text and fills a
 * reusable pool of effect icons, and SelectOption sends that option back to the voting window. New
 * icons are instantiated from a prefab only when an option has more effects than the pool holds.
 * Surplus icons are hidden rather than destroyed, so the pool only grows and is reused by later
 * options.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class UiVotingDecisionView : UiBasicView
{
    #region properties
    private VotingRevokeOption currentEventOption;
    public VotingRevokeOption CurrentEventOption
    {
        get
        {
            return currentEventOption;
        }
        set
        {
            // Assigning an option refreshes the view at once, so optionText, effectRoot and
            // effectIconPrefab must be wired before the first assignment.
            currentEventOption = value;
            LoadOption();
        }
    }

    private UiVotingWindow votingWindow;
    public UiVotingWindow VotingWindow
    {
        get
        {
            return votingWindow;
        }

        set
        {
            votingWindow = value;
        }
    }
    #endregion

    public Text optionText;
    public Transform effectRoot;
    public UiEffectIcon effectIconPrefab;
    List<UiEffectIcon> effectIcons = new List<UiEffectIcon>();

    public void SelectOption()
    {
        // VotingWindow has to be assigned before this runs, because the option is handed straight
        // to it.
        votingWindow.SelectOption(CurrentEventOption);
    }

    void LoadOption()
    {
        var eventManager = GlobalManager.Instance.events;
        // Localized suffix that is appended to every effect whose behaviour is not applyOnce.
        string temporayText = LanguageManager.Instance.GetValue(eventManager.temporaryTextKey);
        optionText.text = CurrentEventOption.interialText;
        // Grows the pool to the effect count. For example, 2 icons and 5 effects add 3 hidden
        // icons; with fewer or no effects nothing is added.
        if (CurrentEventOption.effects != null && effectIcons.Count < CurrentEventOption.effects.Count)
        {
            AddEffects(CurrentEventOption.effects.Count - effectIcons.Count);
        }
        // Walks the whole pool, so icons past the effect count are hidden, and so is every icon
        // when effects is null.
        for (int i = 0; i < effectIcons.Count; i++)
        {
            if (CurrentEventOption.effects != null && i < CurrentEventOption.effects.Count)
            {
                var effect = CurrentEventOption.effects[i];
                effectIcons[i].gameObject.SetActive(true);
                effectIcons[i].LoadEffect(effect);
                // The suffixes are appended after LoadEffect, so a targeted effect that is not
                // applyOnce ends with two parenthesised parts, the target id and then the
                // temporary text.
                if (effect.TargetId != string.Empty)
                    effectIcons[i].effectName.text += string.Format(" ({0})", effect.TargetId);
                if (effect.Behaviour != EffectValue.EffBehaviour.applyOnce)
                    effectIcons[i].effectName.text += string.Format(" ({0})", temporayText);
                effectIcons[i].extraIcon.SetActive(effect.TargetByConditions);

            }
            else
            {
                effectIcons[i].gameObject.SetActive(false);
            }
        }

    }
    void AddEffects(int nr)
    {
        for (int i = 0; i < nr; i++)
        {
            AddEffect();
        }
    }

    void AddEffect()
    {
        var newEffectIcon = Instantiate(effectIconPrefab);
        // SetParent keeps world scale by default, so the local scale is reset to one to get the
        // prefab's size under effectRoot.
        newEffectIcon.transform.SetParent(effectRoot);
        newEffectIcon.transform.localScale = Vector3.one;
        // New icons start hidden; LoadOption activates only those it fills.
        newEffectIcon.gameObject.SetActive(false);
        effectIcons.Add(newEffectIcon);
    }
}
