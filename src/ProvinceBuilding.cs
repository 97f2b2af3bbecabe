/*
 * A serializable definition of a province building: its costs, build time, required projects and
 * effects, with checks of whether a player can start it. The copy constructor gives a completed
 * building new lists and a new ProvinceBuildingEffect for each effect. Edits to those lists
 * therefore do not reach the definition, while icons stay shared references. CanAfford checks
 * money, action points and resources; project requirements are checked apart, through
 * GetMissingProject and IsMissingProject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Building that a player can raise in his province (definition set on the <see cref="BuildingsManager"/>;
/// a completed building keeps its own copy in <see cref="PlayerProvince.BuildingsList"/>).
/// </summary>
[Serializable]
public class ProvinceBuilding
{
    [SerializeField]
    private string buildingId;

    [SerializeField]
    private string buildingNameKey;

    [SerializeField]
    private Sprite buildingIcon;

    [SerializeField]
    private Texture buildingIconNGUI;

    [SerializeField]
    private int moneyCost;

    [SerializeField]
    private int actionPointsCost;

    /// <summary>
    /// Natural resources in use while the building is under construction
    /// </summary>
    [SerializeField]
    private int resourcesCost;

    /// <summary>
    /// Days of construction
    /// </summary>
    [SerializeField]
    private int buildingTime;

    /// <summary>
    /// Ids of the projects the player must have active to build
    /// </summary>
    [SerializeField]
    private List<string> requiredProjects = new List<string>();

    [SerializeField]
    private List<ProvinceBuildingEffect> buildingEffects = new List<ProvinceBuildingEffect>();

    public ProvinceBuilding()
    {
    }

    /// <summary>
    /// The source and its two lists must not be null, or this constructor throws.
    /// </summary>
    public ProvinceBuilding(ProvinceBuilding source)
    {
        buildingId = source.buildingId;
        buildingNameKey = source.buildingNameKey;
        buildingIcon = source.buildingIcon;
        buildingIconNGUI = source.buildingIconNGUI;
        moneyCost = source.moneyCost;
        actionPointsCost = source.actionPointsCost;
        resourcesCost = source.resourcesCost;
        buildingTime = source.buildingTime;
        // The new list holds the same ids. Adding to or removing from it leaves the source's list
        // unchanged.
        requiredProjects = new List<string>(source.requiredProjects);

        buildingEffects = new List<ProvinceBuildingEffect>();
        foreach (ProvinceBuildingEffect effect in source.buildingEffects)
        {
            buildingEffects.Add(new ProvinceBuildingEffect(effect));
        }
    }

    public string BuildingId
    {
        get { return buildingId; }
        set { buildingId = value; }
    }

    public string BuildingNameKey
    {
        get { return buildingNameKey; }
        set { buildingNameKey = value; }
    }

    public Sprite BuildingIcon
    {
        get { return buildingIcon; }
        set { buildingIcon = value; }
    }

    public Texture BuildingIconNGUI
    {
        get { return buildingIconNGUI; }
        set { buildingIconNGUI = value; }
    }

    public int MoneyCost
    {
        get { return moneyCost; }
        set { moneyCost = value; }
    }

    public int ActionPointsCost
    {
        get { return actionPointsCost; }
        set { actionPointsCost = value; }
    }

    public int ResourcesCost
    {
        get { return resourcesCost; }
        set { resourcesCost = value; }
    }

    public int BuildingTime
    {
        get { return buildingTime; }
        set { buildingTime = value; }
    }

    public List<string> RequiredProjects
    {
        get { return requiredProjects; }
        // The setter keeps the given list itself, so later changes to that list by the caller show
        // up here.
        set { requiredProjects = value; }
    }

    public List<ProvinceBuildingEffect> BuildingEffects
    {
        get { return buildingEffects; }
        set { buildingEffects = value; }
    }

    public bool CanAfford(GlobalPlayer player)
    {
        // Only this method checks for a null player. The checks short-circuit in the order money,
        // action points, resources.
        return player != null && IsMoneyAvailable(player) && AreActionPointsAvailable(player) && AreResourcesAvailable(player);
    }

    public bool AreActionPointsAvailable(GlobalPlayer player)
    {
        // Uses >=, so a player with exactly the cost can pay. The player must not be null.
        return player.ActionPoints.ParameterValue >= ActionPointsCost;
    }

    public bool AreResourcesAvailable(GlobalPlayer player)
    {
        // Compares the resources not yet in use with the resources the building ties up while it
        // is being built.
        return player.Economy.NaturalResources.AvailableResources >= ResourcesCost;
    }

    public bool IsMissingProject(GlobalPlayer player)
    {
        return GetMissingProject(player) != null;
    }

    /// <summary>
    /// First required project that the player has not got active, null when none is missing.
    /// </summary>
    public Project GetMissingProject(GlobalPlayer player)
    {
        // A null player or list yields null, so IsMissingProject reports false for a null player.
        if (player == null || requiredProjects == null)
        {
            return null;
        }

        PlayerPrograms programs = player.Programs;
        foreach (string projectId in requiredProjects)
        {
            // Empty ids are ignored.
            if (string.IsNullOrEmpty(projectId) || programs.IsProjectActive(projectId))
            {
                continue;
            }

            // An inactive id that GetProject cannot resolve is skipped and does not block
            // building. For ids ["A","B"], with A unknown and B known but inactive, the result is
            // project B.
            Project project = programs.GetProject(projectId);
            if (project != null)
            {
                return project;
            }
        }

        return null;
    }

    private bool IsMoneyAvailable(GlobalPlayer player)
    {
        // As in the other cost checks, an amount equal to the cost passes.
        return player.Economy.Money.ParameterValue >= MoneyCost;
    }
}
