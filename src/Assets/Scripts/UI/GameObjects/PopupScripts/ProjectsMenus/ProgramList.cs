/*
 * Builds one collapsible category of program entries. AddProgram creates an entry from the prefab,
 * loads the player's matching project into it and appends it, so list order is tree order.
 * RepositionsList walks that order, hiding entries under a collapsed one and stacking the rest
 * downward, then stretches the background and asks the owning ProjectsMenu to relayout. The header
 * button, wired in OnStart, collapses the whole category.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgramList : MonoBehaviour
{
    public UIButton closeBtn;
    public UILabel titleLb;
    public UITexture icon;
    public UISprite background;
    public UISprite closeIndicator;
    public GameObject programsRoot;
    public GameObject programListEntPrefab;

    public int layoutEntriesHeight = 70;
    /// <summary>
    /// Serves as indent per tree level, padding below the last entry, and part of GetHeight.
    /// </summary>
    public int layoutCategotyDistance = 10;
    public int layoutCategotyFirst = 15;
    public int layoutCategoryClose = 50;


    public float arrowOpenAngle = 90f;
    public float arrowCloseAngle = 140f;
    public Vector3 arrowOpenPos;
    public Vector3 arrowClosePos;

    private bool isClose = false;

    public List<ProgramListEnties> programs = new List<ProgramListEnties>();

    private int visiblePrograms = 0;
    private float totalHeight;
    public float TotalHeight
    {
        get { return totalHeight; }
    }

    private ProjectsMenu programMenu;
    public ProjectsMenu ProgramMenu
    {
        get { return programMenu; }
        set { programMenu = value; }
    }

    /// <summary>
    /// Unity does not call this automatically; the owner must call it before the close button
    /// responds.
    /// </summary>
    public void OnStart()
    {
        closeBtn.tweenTarget = null;
        closeBtn.onBntClick = delegate(string id)
            {
                Close(!isClose);
                if (ProgramMenu != null)
                    ProgramMenu.RepositionsList();
            };
    }


    public void AddProgram(ProjectDefinition projectDef)
    {


        GameObject programGo = NGUITools.AddChild(programsRoot, programListEntPrefab);

        ProgramListEnties entries = programGo.GetComponent<ProgramListEnties>();
        entries.treeDepth = projectDef.DepthInTree;
        entries.haveChild = projectDef.HaveChild;
        entries.IsClose = false;
        entries.List = this;
        var playerProgramManager = GlobalManager.Instance.programs;
        var player = GlobalManager.Instance.Player;
        var project = player.Programs.GetProject(projectDef.Pid);
        entries.LoadProject(project);
        // Parents must be added before their descendants, since RepositionsList hides a collapsed
        // entry's subtree by position after it.
        programs.Add(entries);
        RepositionsList();
    }
    public float GetHeight()
    {
        // Collapsed, only the header counts; open, totalHeight 200 gives 200 + 50 + 10 = 260.
        if (isClose)
        {
            return layoutCategoryClose;
        }

        return totalHeight + layoutCategoryClose + layoutCategotyDistance;
    }

    private void Close(bool state)
    {
        isClose = state;
        if (isClose)
        {
            background.gameObject.SetActive(false);
            closeIndicator.transform.localEulerAngles = Vector3.forward * arrowCloseAngle;
            closeIndicator.transform.localPosition = arrowClosePos;
        }
        else
        {
            background.gameObject.SetActive(true);
            closeIndicator.transform.localEulerAngles = Vector3.forward * arrowOpenAngle;
            closeIndicator.transform.localPosition = arrowOpenPos;
        }
        this.RepositionsList();
    }

    public void RepositionsList()
    {
        // 100 means no collapsed entry is in effect; otherwise this holds the smallest depth of a
        // collapsed entry seen so far.
        int treeDepth = 100;
        visiblePrograms = 0;
        totalHeight = 0f;
        foreach (var program in programs)
        {
            if (program.IsClose)
            {

                if (treeDepth > program.treeDepth)
                {
                    treeDepth = program.treeDepth;
                }
            }
            else if (program.treeDepth <= treeDepth)
            {
                treeDepth = 100;
            }

            if (program.treeDepth > treeDepth)
            {
                program.gameObject.SetActive(false);
            }
            else
            {
                program.gameObject.SetActive(true);
                // With defaults the first visible entry sits at (0, -15); the next sits lower by
                // that entry's GetHeight plus 70.
                program.transform.localPosition = new Vector3(program.treeDepth * layoutCategotyDistance, -layoutCategotyFirst - TotalHeight);
                totalHeight += program.GetHeight() + layoutEntriesHeight;
                visiblePrograms++;
            }
        }
        // Moves the background's bottom edge just below the last visible entry, 10 units lower
        // with defaults.
        background.bottomAnchor.absolute = -(int)totalHeight - layoutCategotyDistance;

        if (ProgramMenu != null)
            ProgramMenu.RepositionsList();
    }
}
