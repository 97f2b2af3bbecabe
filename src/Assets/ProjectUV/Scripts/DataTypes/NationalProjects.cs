/*
 * Holds one group of project definitions as a tree and turns it into runtime projects. Load walks
 * the tree depth first, root before children, creating a Project for each definition and appending
 * it to the program manager's list. It hands out consecutive ids from the projectId counter, which
 * LoadNode shares through the field. Each child gets its parent's id, and each parent gets the
 * list of its children's ids. FindDefinition and LoadToGUIList walk the same tree, by name or into
 * a GUI list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NationalProjects : ScriptableObject
{
	public  int sortingId;
	public  string name;
	public  string interialName;
	public  string localzationKey;
	
	public string descriptionTextKey;
	public Texture icon;
	public  Sprite groupSprite;
	public  bool isHidden;
	/// <summary>
	/// Running id counter for Load and LoadNode; it holds the next free id after Load returns.
	/// </summary>
	int projectId;
	[SerializeField]
	protected bool editorVis = true;
	public List<ProjectDefinition> definitions = new List<ProjectDefinition>();	//root defition list
	
	public  bool EditorVis {
		get {
			return editorVis;
		}
		set {
			editorVis = value;
		}
	}

	public static int ProjectGroupCompare (NationalProjects groupA, NationalProjects groupB)
	{
		return groupA.sortingId.CompareTo (groupB.sortingId);
	}

	public void LoadLocalization ()
	{
		LanguageManager man = LanguageManager.Instance;
		
		string valueOfInterialName = man.GetValue (localzationKey);
		if (valueOfInterialName != string.Empty) {
			interialName = valueOfInterialName;
		} else {
			interialName = " ";
		}
	}

	/// <summary>
	/// Example: projectIdin 10 with one root whose children are A and B, where A has a child C,
	/// gives root 10, A 11, C 12, B 13.
	/// </summary>
	public void Load (int projectIdin, ProjectDefinitionSetupTool setupTool)
	{
		LoadLocalization ();
		
		ProgramManager man = GlobalManager.Instance.programs;
		projectId = projectIdin;
		for (int i = 0; i < definitions.Count; i++) {
			var projectRoot = definitions [i];
			projectRoot.SetupTool = setupTool;
			projectRoot.LoadLocalization ();
			
			var rootProject = new Project (projectRoot);
			// Roots take the group's isHidden, while children take their parent's IsHiden.
			rootProject.IsParentHidden = isHidden;//root element
			
			projectRoot.DepthInTree = 0;
			projectRoot.Pid = projectId;
			rootProject.SetupAsProject ();
			// -1 marks a root; roots start unlocked, while children start locked.
			rootProject.ProjectParent = -1;
			rootProject.Unlock = true;
			
			man.Projects.Add (rootProject);
			projectId++;
			
			if (projectRoot.list.Count > 0) {
				var childsProjects = LoadNode (projectRoot, rootProject, 1);
				rootProject.ProjectChilds = childsProjects;
			}
		}
	}

	List<int> LoadNode (ProjectDefinition definition, Project parent, int depth)
	{
		var man = GlobalManager.Instance.programs;
		var childsProjectsId = new List<int> ();
		for (int i = 0; i < definition.list.Count; i++) {
			//< list of childs ids
			var projectChild = definition.list [i];
			
			projectChild.SetupTool = definition.SetupTool;
			projectChild.LoadLocalization ();
			var newChild = new Project (projectChild);
			newChild.IsParentHidden = parent.IsHiden;
			projectChild.DepthInTree = depth;
			projectChild.Pid = projectId;
			newChild.ProjectParent = parent.Pid;
			newChild.SetupAsProject ();
			newChild.Unlock = false;//daper asign for default
			// Child ids are collected in tree order and become the parent's ProjectChilds.
			childsProjectsId.Add (newChild.Pid);
			
			man.Projects.Add (newChild);
			
			projectId++;
			
			if (projectChild.list.Count > 0) {
				
				var childsOfChileds = LoadNode (projectChild, newChild, depth + 1);
				newChild.ProjectChilds = childsOfChileds;
			}
		}
		return childsProjectsId;
	}


	#region old project tree
	public ProjectDefinition FindDefinition (string definitionId)
	{
		ProjectDefinition definition = FindDefinition (definitionId, this.definitions);
		return definition;
	}

	public  ProjectDefinition FindDefinition (string definitionId, List<ProjectDefinition> definitionsList)
	{
		ProjectDefinition definition = null;
		foreach (var item in definitionsList) {
			
			// The first match in depth-first order wins, a node before its descendants; no match
			// or an empty list gives null.
			if (item.name == definitionId) {
				definition = item;
			} else {
				definition = FindDefinition (definitionId, item.list);
			}
			if (definition != null) {
				break;
			}
		}
		return definition;
	}

	public void LoadToGUIList (ProgramList pList)
	{
		// Definitions reach the GUI list in the same root-then-children order that Load uses.
		pList.titleLb.text = interialName;
		pList.icon.mainTexture = icon;
		
		for (int i = 0; i < this.definitions.Count; i++) {
			var item = this.definitions [i];
			pList.AddProgram (item);
			
			if (item.HaveChild) {
				LoadGuiNode (item.list, pList, 1);
			}
		}
	}

	void LoadGuiNode (List<ProjectDefinition> projects, ProgramList pList, int depth)
	{
		
		for (int i = 0; i < projects.Count; i++) {
			var item = projects [i];
			
			pList.AddProgram (item);
			
			if (item.HaveChild) {
				LoadGuiNode (item.list, pList, depth + 1);
			}
		}	
	} 
	#endregion old project tree
}
