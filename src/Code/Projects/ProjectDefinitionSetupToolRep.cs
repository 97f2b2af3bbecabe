/*
 * Holds template values for a project definition, and SetValues writes them into a
 * ProjectDefinition. Most values are paired with a copy flag, and only values whose flag is true
 * are written. This lets one tool instance overwrite chosen fields on many definitions and leave
 * the rest as they were. Two values have no flag and are written on every call. The class is
 * serializable, so its flags and values can be stored and edited as one unit inside a Unity
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ProjectDefinitionSetupTool
{
    /// <summary>
    /// Each value below sits next to a bool that gates it. With the flag false, SetValues leaves
    /// the target's matching field as it was, whatever this value holds.
    /// </summary>
    public bool copyName = false;
    public string name = string.Empty;

    public bool copyDisplayName = false;
    public string displayName = string.Empty;

    public bool copyDisplayNameLocKey = false;
    public string displayNameLocKey = string.Empty;

    public bool copyDescription = false;
    public string description = string.Empty;

    public bool copyDescriptionKey = false;
    public string descriptionKey = string.Empty;


    public bool copyShortDescription = false;
    public string shortDescription = string.Empty;

    public bool copyShortDescriptionKey = false;
    public string shortDescriptionKey = string.Empty;

    /// <summary>
    /// Has no copy flag, so SetValues assigns it on every call and its current content always
    /// replaces the target's text.
    /// </summary>
    public string noEffectsDescription;

    /// <summary>
    /// Also written on every SetValues call, with no gating flag.
    /// </summary>
    public bool updateCostAfterProvinceAction = false;

    public bool copyIcon = false;
    public Texture icon;

    public bool copyIconSprite = false;
    public Sprite iconSprite;

    public bool copyInplementationTime = false;
    public int inplementationTime;

    public bool copyCooldownTime = false;
    public int cooldownTime;


    public bool copyInplementationMoney = false;
    public int inplementationMoney;

    public bool copyScaleImplementationToGdp = false;
    public bool scaleImplementationToGdp;

    public bool copyImplementationScalePerGdp = false;
    public float implementationScalePerGdp;

    public bool copyScaleImplementationToPopulation = false;
    public bool scaleImplementationToPopulation;

    public bool copyImplementationScalePerPopulation = false;
    public float implementationScalePerPopulation;

    public bool copyScaleImplementationToProvinceNumber = false;
    public bool scaleImplementationToProvinceNumber;

    public bool copyImplementationScalePerProvince = false;
    public float implementationScalePerProvince;


    public bool copyInplementationAP = false;
    public int inplementationAP;


    public bool copyMaintanceMoney = false;
    public int maintanceMoney;

    public bool copyMaintanceAp = false;
    public int maintanceAP;

    /// <summary>
    /// These flags have no initializer, but a bool field defaults to false, so they start off like
    /// the ones above.
    /// </summary>
    public bool copyScaleCostToProvinceNr;
    public bool scaleCostToProvinceNr;

    public bool copyCostPerProvince;
    public float costPerProvince;

    public bool copyScaleCostToPopulation;
    public bool scaleCostToPopulation;

    public bool copyCostPerPopulationPopulationMember;
    public float costPerPopulationPopulationMember;

    public bool copyScaleCountryGdp;
    public bool scaleCountryGdp;

    public bool copyCostPerGdp;
    public float costPerGdp;

    public bool copyRequiredHDILevel;
    public int requiredHDILevel;

    public bool copyResourcesCost;
    public int resourcesCost;

    public bool copyIsHidden;
    public bool isHidden;

    public bool isVisibleInEditor;

    /// <summary>
    /// objectToSet must not be null: even with every flag off, the two unconditional assignments
    /// dereference it. Each branch writes a different field, so the order of the copies does not
    /// change the result.
    /// </summary>
    public void SetValues(ProjectDefinition objectToSet)
    {
        if (copyName)
        {
            objectToSet.name = name;
        }
        if (copyDisplayName)
        {
            objectToSet.displayName = displayName;
        }
        if(copyDisplayNameLocKey)
        {
            objectToSet.displayNameLocKey = displayNameLocKey;
        }
        if (copyDescription)
        {
            objectToSet.description = description;
        }
        if (copyDescriptionKey)
        {
            objectToSet.descriptionKey = descriptionKey;
        }
        if (copyShortDescription)
        {
            objectToSet.shortDescription = shortDescription;
        }
        if (copyShortDescriptionKey)
        {
            objectToSet.shortDescriptionKey = shortDescriptionKey;
        }
        // Unlike the gated copies, these two run on every call. Applying the tool therefore resets
        // the target's no-effects text and cost-update switch to this tool's values.
        objectToSet.noEffectsDescription = noEffectsDescription;
        objectToSet.updateCostAfterProvinceAction = updateCostAfterProvinceAction;
        if (copyIcon)
        {
            objectToSet.icon = icon;
        }
        if(copyIconSprite)
        {
            objectToSet.iconSprite = iconSprite;
        }
        //-- classic part
        if (copyInplementationTime)
        {
            objectToSet.inplementationTime = inplementationTime;
        }
        if (copyCooldownTime)
        {
            objectToSet.cooldownTime = cooldownTime;
        }
        //-- money
        if (copyInplementationMoney) { objectToSet.inplementationMoney = inplementationMoney; }
        //-- AP
        if (copyInplementationAP) { objectToSet.inplementationAP = inplementationAP; }

        //-- maintance part
        //-- money
        if (copyMaintanceMoney) { objectToSet.maintanceMoney = maintanceMoney; }
        //- AP
        if (copyMaintanceAp) { objectToSet.maintanceAP = maintanceAP; }

        // The cost-scaling pairs copy the on/off switch and its per-unit factor separately, so one
        // can change without the other. For example, copying only costPerProvince leaves the
        // target's scaleCostToProvinceNr as it was.
        if(copyScaleCostToProvinceNr)
        {
            objectToSet.scaleCostToProvinceNr = scaleCostToProvinceNr;
        }
        if(copyCostPerProvince )
        {
            objectToSet.costPerProvince = costPerProvince;
        }
        if (copyScaleCostToPopulation)
        {
            objectToSet.scaleCostToPopulation = scaleCostToPopulation;
        }
        if (copyCostPerPopulationPopulationMember)
        {
            objectToSet.costPerPopulationPopulationMember = costPerPopulationPopulationMember;
        }
        if (copyScaleCountryGdp)
        {
            objectToSet.scaleCountryGdp = scaleCountryGdp;
        }
        if (copyCostPerGdp)
        {
            objectToSet.costPerGdp = costPerGdp;
        }
        if (copyRequiredHDILevel)
        {
            objectToSet.requiredHDILevel = requiredHDILevel;
        }

        if(copyResourcesCost)
        {
            objectToSet.resourcesCost = resourcesCost;
        }

        if(copyIsHidden)
        {
            objectToSet.isHidden = isHidden;
        }

    }
}
