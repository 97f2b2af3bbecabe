/*
 * Shows one active task in the task window: title, formatted description, rewards, resign penalty,
 * resign button and requirement icons. Refresh fills everything from a task and remembers the
 * owning window, which ResignTask refreshes after resigning. Requirement icons are pooled: the
 * pool only grows, and icons beyond the current requirement count are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UiActiveTaskView : UiBasicView
{
    [SerializeField]
    Text taskName;
    [SerializeField]
    Text desctiption;
    [SerializeField]
    Text scoreToWin;
    [SerializeField]
    Text moneyLabel;
    [SerializeField]
    Text apLabel;
    [SerializeField]
    Text warmongerLabel;
    [SerializeField]
    Text scoreLose;

    [SerializeField]
    GameObject scoreObject;
    [SerializeField]
    GameObject moneyObject;
    [SerializeField]
    GameObject apObject;
    [SerializeField]
    GameObject warmongerObject;

    [SerializeField]
    UiTaskRequireIcon requireIconPrefab;
    [SerializeField]
    GameObject requiresIconRoot;

    [SerializeField]
    GameObject resignButton;

    Task currTask;
    UiTaskWindow parentWindow;

    List<UiTaskRequireIcon> reqIcons = new List<UiTaskRequireIcon>();
    
	public void Refresh(Task task, UiTaskWindow taskWindow)
    {
        currTask = task;
        parentWindow = taskWindow;
        // currTask and parentWindow are stored even when task is null, leaving the labels as they
        // were.
        if (currTask == null)
            return;

        taskName.text = currTask.title;

        // string.Format throws a FormatException when the description refers to more arguments
        // than the condition values provide; the error is logged and the description keeps its
        // previous text.
        try
        {
            desctiption.text = string.Format(currTask.desctiption, currTask.ConditionValuesList2.ToArray()); 
        }
        catch(Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

        SetLabelValue(currTask.scoreWhenWin, scoreToWin, scoreObject);
        SetLabelValue(currTask.moneyWhenWin, moneyLabel, moneyObject);
        SetLabelValue(currTask.actionPointsWhenWin, apLabel, apObject);
        SetLabelValue(currTask.warmongerWhenWin, warmongerLabel, warmongerObject);
        scoreLose.text = currTask.scoreWhenResign.ToString();
        // SetActive is called only when the wanted state differs.
        if (resignButton.gameObject.activeSelf != !currTask.DisableResign)
            resignButton.SetActive(!currTask.DisableResign);


        List<Task.RequireToDisplay> requires = currTask.requiresToDisplay;
        // Creates just the missing icons, e.g. 3 requirements with 1 pooled icon creates 2.
        if (requires.Count > reqIcons.Count)
        {
            int missingIcons = requires.Count - reqIcons.Count;
            for (int i = 0; i < missingIcons; i++)
            {
                var iconView = Instantiate(requireIconPrefab);
                iconView.transform.SetParent(requiresIconRoot.transform);
                iconView.transform.localScale = Vector3.one;
                reqIcons.Add(iconView);
            }
        }

        if(requires.Count > 0)
        {
            requiresIconRoot.gameObject.SetActive(true);
            // Icons past the requirement count stay in the pool but are hidden.
            for (int i = 0; i < reqIcons.Count; i++)
            {
                if(i < requires.Count)
                {
                    reqIcons[i].gameObject.SetActive(true);
                    reqIcons[i].Refresh(requires[i], currTask);
                }
                else
                    reqIcons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            requiresIconRoot.gameObject.SetActive(false);
        }
    }

    public void ResignTask()
    {
        if(currTask != null)
        {
            GlobalManager.Instance.tasks.ResignTask(currTask);
        }
        if (parentWindow != null)
        {
            parentWindow.RefreshTask();
        }
    }
    

    void SetLabelValue(int value, Text label, GameObject gameObject)
    {
        // A zero reward hides its whole row instead of showing "0".
        bool enableValueView = value != 0;
        gameObject.SetActive(enableValueView);
        if (enableValueView)
        {
            label.text = value.ToString();
        }
    }

}
