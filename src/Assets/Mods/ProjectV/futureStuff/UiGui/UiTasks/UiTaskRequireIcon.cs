/*
 * Displays one requirement icon of a task and acts on it when clicked. Refresh stores the
 * requirement and its task, picks the background by whether the requirement is button-type, and
 * gives the optional project selector a project to open, if any. ButtonClick acts only for
 * button-type requirements: it can jump the side menu, open the stock exchange or nuclear window,
 * and move the camera to the task's province. SetupTooltip supplies text when the requirement has
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTaskRequireIcon : UiBasicView
{
    [SerializeField] private Sprite normalImage;
    [SerializeField] private Sprite buttonImage;
    [SerializeField] private Image background;
    [SerializeField] private Image icon;
    [SerializeField] private UiProjectSelector projectSelector;

    private Task.RequireToDisplay currentTaskData;
    private Task currentTask;

    public void Refresh(Task.RequireToDisplay taskReq, Task task)
    {
        currentTaskData = taskReq;
        icon.sprite = currentTaskData.icon;
        currentTask = task;

        if (currentTaskData.isButtonType)
        {
            background.sprite = buttonImage;
        }
        else
        {
            background.sprite = normalImage;
        }

        if (projectSelector != null)
        {
            // The selector gets the project and the task window only when teleporting to a project
            // is enabled; otherwise it is given nulls.
            if (currentTaskData.targetProject != null && currentTaskData.teleportToProject)
            {
                projectSelector.LoadProjectFromTask(currentTaskData.targetProject, UnityUiRoot.Instance.TaskWindow);
            }
            else
            {
                projectSelector.LoadProjectFromTask(null, null);
            }
        }
    }

    public void ButtonClick()
    {
        // Without a side menu instance, or before Refresh has run, a click does nothing, including
        // the window and camera jumps.
        if (ImSideMenu.Instance == null || currentTaskData == null)
        {
            return;
        }

        if (currentTaskData.isButtonType)
        {
            if (currentTaskData.teleportToSideMenu)
            {
                ImSideMenu.Instance.TeleportToElement(currentTaskData.teleportId);
            }
            if (currentTaskData.teleportToWindow)
            {
                HandleWindowTeleport();
            }

            if (currentTask != null && GlobalManager.Instance.camSelector != null)
            {
                // Falls back to the province chosen in the task's conditions when the task has no
                // target province.
                PlayerProvince targetProvince = currentTask.TargetProvince;
                if (targetProvince == null)
                {
                    targetProvince = currentTask.ProvinceSelectedInConditions;
                }
                if (targetProvince != null)
                {
                    GlobalManager.Instance.camSelector.SetTarget(targetProvince.InstanceOnMap.Pos);
                }
            }
        }
    }

    protected override bool SetupTooltip()
    {
        if (currentTaskData != null && currentTaskData.haveTooltip)
        {
            // The tooltip is built as an empty first line plus the requirement's text; returning
            // false means no tooltip is shown.
            CurrTooltip.SetLine(string.Empty, null);
            CurrTooltip.AddLine(currentTaskData.tooltipText, null, false);
            return true;
        }
        return false;
    }

    private void HandleWindowTeleport()
    {
        UnityUiRoot window = UnityUiRoot.Instance;
        // Any other window type opens nothing.
        if (currentTaskData.windowType == Task.RequireToDisplay.WindowToTeleport.StockExchange)
        {
            window.StockExchangeWindow.Show();
        }
        else if (currentTaskData.windowType == Task.RequireToDisplay.WindowToTeleport.Nuke)
        {
            window.NuclearWindow.Show();
        }
    }
}
