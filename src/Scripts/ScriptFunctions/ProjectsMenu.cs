/*
 * Builds the project list UI from the scenario's project asset. OnStart spawns one ProgramList
 * under programListRoot for each national project category and lets that category fill it.
 * RepositionsList then stacks all lists from top to bottom and updates the scroll bars.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class handles of UI project list. Display proper project in project UI. 
/// Important: setup "Project asset" in (gameObject: scenario setup - "Project Asset").
/// </summary>
public class ProjectsMenu : MonoBehaviour {
    public GameObject programListRoot;
	public ProgramList programListPrefab;
    public UIScrollView scrollView;
	
	public float yPos=260;
    
	private List<ProgramList> programLists=new List<ProgramList>();


    public void OnStart(){
        this.scrollView = this.GetComponent<UIScrollView>();

        Scenario scenario = GlobalManager.Instance.Scenario;
        ProjectsDataBase asset = scenario.projectsAsset;
        string errorMsg = string.Format("Project assets in scenario {0} are not set (check field \"Project Asset\" in scenario setup)", scenario.scenarioName);

        // NullCheck.IsNull receives the error text for a missing asset; when the asset is null no
        // lists are made, but layout and scroll bars still update.
        if (!NullCheck.IsNull(asset, errorMsg)){
            for (int i=0; i< asset.NationalProjects.ProjetCategories.Count; i++){
                ProgramList programList= AddProgramLists();
                asset.NationalProjects.ProjetCategories[i].LoadToGUIList(programList);
            }
        }
        
        RepositionsList();
    }
    /// <summary>
    /// Lists are stacked downward from yPos, each starting where the previous one ends. With yPos
    /// 260 and heights 100 and 80, the lists sit at 260 and 160, and a third would go at 80.
    /// </summary>
    public void RepositionsList() {
        float currentYpos = yPos;
        foreach (ProgramList entry in programLists){
            entry.transform.localPosition=new Vector3(0,currentYpos,0);
            currentYpos-=entry.GetHeight();
        }

        scrollView.UpdateScrollbars(true);
    }

    private ProgramList AddProgramLists(){
        GameObject obj = NGUITools.AddChild(programListRoot.gameObject, programListPrefab.gameObject);
        ProgramList pList = obj.GetComponent<ProgramList>();
        pList.ProgramMenu = this;
        // The back-reference is set before OnStart so the new list already has it during its own
        // setup.
        pList.OnStart();
        programLists.Add(pList);
        return pList;
    }
}
