/*
 * Holds one project's authored data as a ScriptableObject asset, which Project instances read
 * through their Definition. LoadLocalization replaces the display name, description and no-effect
 * text with localized strings by key. Parent and list arrange definitions as a tree, for display
 * and for ReturnTreePath. Pid and DepthInTree are private without SerializeField, so Unity does
 * not save them and they must be assigned at runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class ProjectDefinition: ScriptableObject
{
    [SerializeField]
    protected bool showInEditor;

    [SerializeField]
    protected ProjectDefinition parent;

    private int depthInTree;

    private int pid;

    // fields used by class
    public string name = string.Empty;
    public string displayName = string.Empty;
    public string displayNameLocKey = string.Empty;
    public string description = string.Empty;
    public string descriptionKey = string.Empty;
    public string shortDescription = string.Empty;
    public string shortDescriptionKey = string.Empty;
    public string noEffectsDescriptionKey = string.Empty;
    public string noEffectsDescription = string.Empty;
    public bool updateCostAfterProvinceAction;
    public int displayPriority;
    public Texture icon;
    public Sprite iconSprite;
    public int inplementationTime;
    public int cooldownTime;
    public int inplementationMoney;

    public bool scaleImplementationToGdp;
    public float implementationScalePerGdp;

    public bool scaleImplementationToPopulation;
    public float implementationScalePerPopulation;

    public bool scaleImplementationToProvinceNumber;
    public float implementationScalePerProvince;

    public int inplementationAP;
    public int maintanceMoney;
    public int maintanceAP;

    public bool scaleCostToProvinceNr;
    public float costPerProvince;

    public bool scaleCostToPopulation;
    public float costPerPopulationPopulationMember;

    public bool scaleCountryGdp;
    public float costPerGdp;

    public int requiredHDILevel;

    public float resourcesCostPerProvince;
    public float resourcesCostPerPopulation;
    public float resourcesCostPerGdp;
    public float resourcesCost;

    /// <summary>
    /// Names, not references; Project.FillProjectsDependencies resolves them against a player's
    /// programs.
    /// </summary>
    public List<string> requiredProjects = new List<string>();
    public List<string> forbiddenProjects = new List<string>();

    public List<EffectValue> effects = new List<EffectValue>();
    public bool isHidden;
    public bool isUnique;
    public bool isCancelDisabled;

    /// <summary>
    /// Child definitions; HaveChild reports whether it is non-empty.
    /// </summary>
    public List<ProjectDefinition> list = new List<ProjectDefinition>();

    public bool ShowInEditor
    {
        get
        {
            return showInEditor;
        }

        set
        {
            showInEditor = value;
        }
    }

    public ProjectDefinition Parent
    {
        get
        {
            return parent;
        }

        set
        {
            parent = value;
        }
    }

    public int DepthInTree
    {
        get
        {
            return depthInTree;
        }

        set
        {
            depthInTree = value;
        }
    }

    public bool HaveChild
    {
        get
        {
            return list.Count > 0;
        }
    }

    public int Pid
    {
        get
        {
            return pid;
        }

        set
        {
            pid = value;
        }
    }

    public ProjectDefinitionSetupTool SetupTool { get; set; }

    /// <summary>
    /// A Comparison for sorting by displayPriority ascending, so a definition with priority 1 comes
    /// before one with 2.
    /// </summary>
    public static int ProjectDefinitionCompare(ProjectDefinition groupA, ProjectDefinition groupB)
    {
        return groupA.displayPriority.CompareTo(groupB.displayPriority);
    }

    /// <summary>
    /// A missing display key sets displayName to a single space; missing description or no-effect
    /// keys keep the current field values.
    /// </summary>
    public void LoadLocalization()
    {
        LanguageManager langManager = LanguageManager.Instance;
        if (!string.IsNullOrEmpty(displayNameLocKey))
        {
            displayName = langManager.GetValue(displayNameLocKey);
        }
        else
        {
            displayName = " ";
        }

        if (!string.IsNullOrEmpty(descriptionKey))
        {
            description = langManager.GetValue(descriptionKey);
        }

        if (!string.IsNullOrEmpty(noEffectsDescriptionKey))
        {
            noEffectsDescription = langManager.GetValue(noEffectsDescriptionKey);
        }
    }

    public Type GetTypeOfThis()
    {
        return GetType();
    }

    /// <summary>
    /// Only one parent level is included, so a child named B under A gives "A &gt; B" however deep
    /// the tree is.
    /// </summary>
    public string ReturnTreePath()
    {
        if (Parent != null)
        {
            return Parent.name + " > " + name;
        }
        return name;
    }
}
