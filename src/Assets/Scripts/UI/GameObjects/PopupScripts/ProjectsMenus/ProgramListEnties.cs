/*
 * Shows one Project as a list row: title, icon, description, maintenance cost, time and a pooled
 * set of effect icons. LoadProject fills the row and sets its first state. FixedUpdate then
 * recomputes the state on every physics step from the unlock flag and the running program, so
 * SetState keeps colours, cost and time current. The row's height depends on its closed flag and
 * its effect count, and toggling that flag asks the owning ProgramList to reposition. The action
 * button opens the end window or the activation window for the human player's copy of the project.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgramListEnties : MonoBehaviour
{

    public UIButton actionBtn;
    public UIButton closeBtn;

    public UISprite background;
    public UILabel titleLb;

    public UITexture icon;

    public UISprite closeIndicator;
    public UILabel desc;

    public Color readylCol;

    public Color disableCol;
    public Color activateCol;

    public UIGrid maintenceGrid;

    public UILabel maintenceMoney;
    public UILabel maintenceAP;

    public UILabel timeLabel;

    public UIGrid effectsRoot;
    public EffectIcon effectIconPrefab;

    public Transform bottomAnchor;

    public int treeDepth;

    /// <summary>
    /// A closed row is 0 high; an open row is the basic height plus one effect height per effect.
    /// </summary>
    public int entriesBasicHeight = 70;
    public int entriesEffectHeight = 70;

    private ProgramList list;
    public ProgramList List
    {
        get { return list; }
        set { list = value; }
    }

    private GlobalPlayer HumanPlayer
    {
        get
        {
            return GlobalManager.Instance.Player;
        }
    }

    private Project project;
    public Project Project
    {
        get { return project; }
    }

    private bool isClose = false;

    /// <summary>
    /// Icon pool that only grows; LoadEffects hides any icons beyond the current effect count.
    /// </summary>
    private List<EffectIcon> effectIcons = new List<EffectIcon>();
    public bool haveChild = true;

    public bool IsClose
    {
        get
        {
            return isClose;
        }
        set
        {
            isClose = value;
        }
    }

    private void OnStart()
    {
        // Clearing tweenTarget leaves the NGUI button with no object to colour-tween; FixedUpdate
        // clears it again on every step.
        actionBtn.tweenTarget = null;
    }

    public float GetHeight()
    {
        if (isClose)
        {
            return 0;
        }
        // With both heights at 70 and 3 effects, for example: 70 + 3 × 70 = 280.
        return entriesBasicHeight + project.Effects.Count * entriesEffectHeight;
    }

    public void OnButtonTreeToggle()
    {
        IsClose = !isClose;
        List.RepositionsList();
    }

    public void OnButtonClickAction()
    {
        var playerProgramManager = GlobalManager.Instance.programs;
        // Looks up the human player's own copy by Pid instead of using the row's project, so the
        // checks below use that player's state.
        var project = HumanPlayer.Programs.GetProject(this.Project.Pid);

        // Ending takes priority: an active project that can end and can be disabled opens the end
        // window. Only otherwise can an unlocked, ready project open the activation window; if
        // neither holds, the click does nothing.
        if (project.IsProjectActive && project.CanBeEnded && project.ProjectCanBeDisabled(HumanPlayer))
        {
            playerProgramManager.ShowProjektEndWindow(HumanPlayer, this.Project.Pid, false);
            return;
        }

        if (project.Unlock && project.IsProjectReadyToActivation)
        {
            playerProgramManager.ShowProjektWindow(HumanPlayer, this.Project.Pid, false);
        }
    }

    public void LoadProject(Project proj)
    {
        OnStart();
        titleLb.text = proj.DisplayName;
        icon.mainTexture = proj.Icon;
        this.desc.text = proj.ShortDescription;
        project = proj;

        // The first state comes from availability for the project's owner; FixedUpdate later
        // replaces it with a state based on the unlock flag.
        if (project.ProjectIsAvailableToStart(project.Owner))
        {
            Program.ProgramState state = Program.ProgramState.Ready;
            if (this.project.RunningProject != null)
            {
                state = Program.ProgramState.Active;
            }
            SetState(state);
        }
        else
        {
            SetState(Program.ProgramState.Disable);
        }

        LoadEffects(proj.Effects);
        // The anchor moves down by the row height, so a height of 280 puts it at y = -280, and a
        // closed row leaves it at 0.
        bottomAnchor.transform.localPosition = Vector3.up * -(int)GetHeight();
    }

    private void LoadEffects(List<EffectValue> effectVaules)
    {
        // The pool grows to the effect count but never shrinks; with 5 icons and 2 effects, 2 are
        // shown and 3 hidden.
        if (this.effectIcons.Count < effectVaules.Count)
        {
            AddEffects(effectVaules.Count - effectIcons.Count);
        }

        for (int i = 0; i < effectIcons.Count; i++)
        {
            if (i < effectVaules.Count)
            {
                this.effectIcons[i].gameObject.SetActive(true);
                effectIcons[i].LoadEffect(effectVaules[i], false);
            }
            else
            {
                effectIcons[i].gameObject.SetActive(false);
            }
        }
        effectsRoot.repositionNow = true;
    }

    void FixedUpdate()
    {
        this.actionBtn.tweenTarget = null;

        // A locked project always shows as disabled; an unlocked one uses the running program's
        // state if there is one, otherwise the project's own state.
        if (this.Project.Unlock)
        {
            if (this.Project.RunningProject != null)
            {
                SetState(this.Project.RunningProject.State);
            }
            else
            {
                SetState(this.Project.State);
            }
        }
        else
        {
            SetState(Program.ProgramState.Disable);
        }
    }

    private void SetState(Program.ProgramState state)
    {
        var program = this.project.RunningProject;
        // Costs are worked out for the running program's owner when there is one, otherwise for
        // the project's owner.
        var programOwner = program != null ? program.Owner : this.project.Owner;

        switch (state)
        {
            case Program.ProgramState.Ready:
                background.color = readylCol;
                this.SetCost(this.project.GetProjectMoneyMaintance(programOwner), project.GetProjectAPMaintance(programOwner));
                // Ready shows the human player's implementation time even when the cost uses
                // another owner.
                this.SetTime(HumanPlayer.Programs.GetProjectImplementationTime(this.Project));
                break;
            case Program.ProgramState.Disable:
                background.color = disableCol;
                this.SetCost(0, 0);
                this.SetTime(0);
                break;
            case Program.ProgramState.Cooldown:
                background.color = disableCol;
                this.SetCost(0, 0);
                // In Cooldown or Inplementing with no running program, the time label keeps
                // whatever it showed before.
                if (program != null)
                {
                    this.SetTime(program.GetDaysToBeReady());
                }
                break;
            case Program.ProgramState.Inplementing:
                background.color = readylCol;
                this.SetCost(0, 0);
                if (program != null)
                {
                    this.SetTime(program.GetDaysToBeReady());
                }
                break;
            case Program.ProgramState.Active:
                background.color = activateCol;
                this.SetCost(this.project.GetProjectMoneyMaintance(programOwner), project.GetProjectAPMaintance(programOwner));
                this.SetTime(0);
                break;
        }
        // States the switch does not handle leave colour, cost and time unchanged; the grid is
        // repositioned in every case.
        maintenceGrid.repositionNow = true;
    }

    private void SetCost(int money, int ap)
    {
        // A zero value hides its label, but the text is still written.
        maintenceMoney.gameObject.SetActive(money != 0);
        maintenceMoney.text = money.ToString();

        maintenceAP.gameObject.SetActive(ap != 0);
        maintenceAP.text = ap.ToString();
    }

    private void SetTime(int days)
    {
        timeLabel.gameObject.SetActive(days != 0);
        timeLabel.text = days.ToString();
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
        // NGUITools.AddChild creates the copy under effectsRoot; new icons stay inactive until
        // LoadEffects shows them.
        GameObject effectIconGO = NGUITools.AddChild(effectsRoot.gameObject, effectIconPrefab.gameObject);
        EffectIcon effectIcon = effectIconGO.GetComponent<EffectIcon>();
        effectIcon.gameObject.SetActive(false);
        this.effectIcons.Add(effectIcon);

        effectsRoot.repositionNow = true;
    }

}
