using UnityEngine;

/// <summary>
/// A province building under construction, counted down day by day (<see cref="PlayerBuildings"/>).
/// </summary>
public class ProvinceBuildingProcess
{
    public ProvinceBuildingProcess(ProvinceBuilding buildingDefinition, PlayerProvince targetProvince)
    {
        BuildingDefinition = buildingDefinition;
        TargetProvince = targetProvince;
        TimeToEnd = buildingDefinition.BuildingTime;
        CalculateProgress();
    }

    public ProvinceBuilding BuildingDefinition { get; private set; }

    public PlayerProvince TargetProvince { get; set; }

    /// <summary>
    /// Days left to the end of construction
    /// </summary>
    public int TimeToEnd { get; set; }

    /// <summary>
    /// Progress of construction from 0 to 1
    /// </summary>
    public float Percentage { get; private set; }

    /// <summary>
    /// Passes one day of construction; true when the building is ready.
    /// </summary>
    public bool NextDay()
    {
        TimeToEnd--;
        CalculateProgress();
        return TimeToEnd <= 0;
    }

    public void CalculateProgress()
    {
        int buildingTime = BuildingDefinition.BuildingTime;
        if (buildingTime > 0)
        {
            Percentage = Mathf.Clamp01(1f - (float)TimeToEnd / buildingTime);
        }
        else
        {
            Percentage = 1f;
        }
    }

    /// <summary>
    /// Completes the building: the province gets its own copy and the owner its effects.
    /// </summary>
    public void Activate()
    {
        TimeToEnd = 0;
        CalculateProgress();

        PlayerProvince province = TargetProvince;
        if (province == null || province.IsBuildingActive(BuildingDefinition.BuildingId))
        {
            return;
        }

        ProvinceBuilding building = new ProvinceBuilding(BuildingDefinition);
        province.BuildingsList.Add(building);

        GlobalPlayer owner = province.Owner;
        if (owner == null)
        {
            return;
        }

        string buildingName = LanguageManager.Instance.GetValue(building.BuildingNameKey);
        foreach (ProvinceBuildingEffect buildingEffect in building.BuildingEffects)
        {
            EffectValue effect = buildingEffect.EffectValue;
            if (effect == null)
            {
                continue;
            }

            string targetId = effect.TargetIdFieldSource == EffectValue.TargetIdSource.SelectedProvince ? province.Prov.id : null;
            effect.AppyCreate(owner, null, 0, null, null, buildingName, null, building.BuildingIcon);
            effect.ApplyStart(owner, null, targetId);
        }
    }

    /// <summary>
    /// Stops construction, the owner gets the money back.
    /// </summary>
    public void Cancel()
    {
        if (TargetProvince == null || TargetProvince.Owner == null)
        {
            return;
        }

        TargetProvince.Owner.Buildings.StopBuilding(this);
    }
}
