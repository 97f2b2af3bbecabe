/*
 * Shows a popup for each completed task and grants the task's rewards when the player confirms.
 * ShowTaskCompleteWindow fills the labels and shows the window, or queues the task and player pair
 * if one is already on screen. ClickOK applies the reward, clears the current pair, hides the
 * window and then shows the next queued pair. Showing pauses the global timer unless it was
 * already paused, and hiding resumes it only in that case, with the background blend shown and
 * closed alongside.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiPopupTaskComplete : UiBaseWindow
{
    [SerializeField] private Text title;
    [SerializeField] private Text description;
    [SerializeField] private Text score;
    [SerializeField] private Text money;
    [SerializeField] private Text warmongerLabel;
    [SerializeField] private Text actionPoints;

    private Task CurrentTask { get; set; }
    private GlobalPlayer CurrentPlayer { get; set; }
    private bool WasPausedBeforeShown { get; set; }

    private Queue<Pair<Task, GlobalPlayer>> tasksQueue = new Queue<Pair<Task, GlobalPlayer>>();

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.TaskCompletPopup = this;
        displayPriority = 1000;
    }

    public void ShowTaskCompleteWindow(Task completeTask, GlobalPlayer playerToUse)
    {
        // A pair is queued only while both current fields are set, so queued tasks come back one
        // at a time in arrival order.
        if (CurrentTask != null && CurrentPlayer != null)
        {
            tasksQueue.Enqueue(new Pair<Task, GlobalPlayer>(completeTask, playerToUse));
            return;
        }

        CurrentTask = completeTask;
        CurrentPlayer = playerToUse;

        // A null task or player shows nothing; because a field stays null, the next call is
        // displayed rather than queued.
        if (CurrentTask == null || CurrentPlayer == null)
            return;

        LanguageManager lang = LanguageManager.Instance;
        string taskName = CurrentTask.title;
        title.text = taskName;
        try
        {
            // The description is a format string filled from ConditionValuesList2; a format error
            // is logged and the label keeps its previous text.
            description.text = string.Format(CurrentTask.desctiption, CurrentTask.ConditionValuesList2.ToArray());
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

        SetupRewardIcon(score, CurrentTask.scoreWhenWin);
        SetupRewardIcon(money, CurrentTask.moneyWhenWin);
        SetupRewardIcon(actionPoints, CurrentTask.actionPointsWhenWin);
        SetupRewardIcon(warmongerLabel, CurrentTask.warmongerWhenWin);
        Show();
    }

    protected override void ShowWindowSound()
    {
        SoundsManager soundManager = GlobalManager.Instance.SoundManager;
        if (soundManager != null)
        {
            soundManager.PlaySound(soundManager.SuccessTaskSound);
        }
    }

    public void ClickOK()
    {
        if (CurrentTask != null && CurrentPlayer != null)
        {
            CurrentTask.ApplyRewardFormTask(CurrentPlayer);
        }

        GlobalManager mgr = GlobalManager.Instance;
        Scenario loadedScenario = mgr.Scenario;
        // In a tutorial scenario whose game has finished, confirming returns to the scenario
        // selection menu.
        if (loadedScenario.isTutorial && mgr.Player.IsGameFinished)
        {
            LoadingManager.Instance.GoToChooseScenarioMenu(loadedScenario);
        }

        // Clearing both fields before dequeuing lets the ShowTaskCompleteWindow call below display
        // the next pair instead of queueing it again.
        CurrentTask = null;
        CurrentPlayer = null;
        HideWindow();
        if (tasksQueue.Count > 0)
        {
            var pair = tasksQueue.Dequeue();
            ShowTaskCompleteWindow(pair.Key, pair.Value);
        }
    }

    private void SetupRewardIcon(Text label, int value)
    {
        // The label's parent is hidden when the reward is zero, so zero rewards take no space.
        if (label.transform.parent != null)
        {
            label.transform.parent.gameObject.SetActive(value != 0);
        }

        // Positive values get a plus sign: 5 becomes "+5", while -3 stays "-3".
        string strValue = value > 0 ? string.Format("+{0}", value) : value.ToString();
        label.text = strValue;
    }

    protected override void OnBeforeShowWindow()
    {
        if (UnityUiRoot.Instance.BackgroundBlend)
        {
            UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
        }

        var timer = GlobalManager.Instance.timer;
        // Remembers whether the timer was already paused so that hiding does not unpause a pause
        // set elsewhere.
        WasPausedBeforeShown = timer.IsPaused;
        if (!WasPausedBeforeShown)
        {
            timer.Pause();
        }
    }

    protected override void OnBeforeHideWindow()
    {
        if (UnityUiRoot.Instance.BackgroundBlend)
        {
            UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
        }

        if (!WasPausedBeforeShown)
        {
            GlobalManager.Instance.timer.Unpause();
        }

        WasPausedBeforeShown = false;
    }
}
