/*
 * Shows one voting parameter, picked by the serialized type, as three labelled values: current,
 * pending change and value after the next election. Below these it lists the parameter's static
 * modifiers, reusing a growing pool of effect icons. Its parent voting window assigns itself to
 * ParentVotingWindow, and the revoke button forwards this parameter's type back to that window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UiVotingParameterView : UiBasicView
{

    [SerializeField]
    private VotingRules.ParametersTypeForRevoke type;
    [SerializeField]
    private GameObject revokeButton;
    [SerializeField]
    private UiEffectIcon currentValue;
    [SerializeField]
    private UiEffectIcon changeValueInNextVoting;
    [SerializeField]
    private UiEffectIcon valueAfterNextVoting;
    [SerializeField]
    private UiEffectIcon fieldPrefab;
    [SerializeField]
    private GameObject fielsRoot;

    // localization values
    [SerializeField]
    private string changeValueKey = "ELECTION_CHANGES";
    [SerializeField]
    private string changeSimulationValueKey = "INCOMING_ELECTION_CHANGES";
    [SerializeField]
    private string currentValueKey;
    [SerializeField]
    private string targetValueKey;


    /// <summary>
    /// Modifier ids listed here are never shown, whatever their value.
    /// </summary>
    [SerializeField]
    private List<string> modificatorsToIgnore = new List<string>();


    private List<UiEffectIcon> fieldList = new List<UiEffectIcon>();
    private GlobalPlayer currParent;
    private IVotingParameter currParamter;


    public UiVotingWindow ParentVotingWindow { get; set;}
    public VotingRules.ParametersTypeForRevoke Type { get { return type; } }

    /// <summary>
    /// Hides the pending-change row when the next election changes nothing. The field pool first
    /// grows to at least the modifier count; for example, 5 modifiers and 3 fields adds 2 fields.
    /// Every field is then either loaded or hidden. A modifier is shown only when its id is not
    /// ignored and its current value is non-zero. The pool never shrinks, so fields beyond the
    /// modifier count are hidden.
    /// </summary>
    public void Show(GlobalPlayer player, bool canMakeDecision)
    {

        LanguageManager lang = LanguageManager.Instance;

        currParamter = player.GetVotingParameter(type);
        // current value
        currentValue.effectValue.text = currParamter.ParameterValue.ToString();
        currentValue.effectName.text = lang.GetValue(currentValueKey);
        // changes
        changeValueInNextVoting.gameObject.SetActive(currParamter.GetParameterChangeInNextElection() != 0);
        changeValueInNextVoting.effectValue.text = currParamter.GetParameterChangeInNextElection().ToString();
        changeValueInNextVoting.effectName.text = lang.GetValue(changeValueKey);
        // target value
        valueAfterNextVoting.effectValue.text = currParamter.TargetValue.ToString();
        valueAfterNextVoting.effectName.text = lang.GetValue(targetValueKey);


        // modifier list
        int i = 0;
        int diff = currParamter.StaticModificator.Count - fieldList.Count;
        for (i = 0; i < diff; i++)
        {
            AddField();
        }

        for (i = 0; i < fieldList.Count; i++)
        {
            UiEffectIcon field = fieldList[i];
            if (i < currParamter.StaticModificator.Count)
            {
                var modificator = currParamter.StaticModificator[i];
                if (!modificatorsToIgnore.Contains(modificator.ModifierId) && modificator.CurrentValue != 0)
                {
                    field.LoadModificator(currParamter.StaticModificator[i]);
                    field.gameObject.SetActive(true);
                }
                else
                {
                    field.gameObject.SetActive(false);
                }
            }
            else
            {
                field.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Does nothing until a parent window has been assigned.
    /// </summary>
    public void RevokeVotingResult()
    {
        if (ParentVotingWindow != null)
        {
            ParentVotingWindow.RevokeOnelVotingResult(type);
        }
    }

    /// <summary>
    /// SetParent keeps world scale by default, so localScale is reset to one to keep the prefab's
    /// size under the new parent.
    /// </summary>
    private UiEffectIcon AddField()
    {
        UiEffectIcon newField = Instantiate(fieldPrefab);
        newField.transform.SetParent(fielsRoot.transform);
        newField.transform.localScale = Vector3.one;
        fieldList.Add(newField);
        return newField;
    }

}
