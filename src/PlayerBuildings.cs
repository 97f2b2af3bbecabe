using System;

[Serializable]
public class PlayerBuildings : BaseParameter
{
    public const string ADD_BUILDING_TO_PROVINCE = "AddBuildingToProvince";

    public PlayerBuildings(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType, owner)
    {

    }

    /// <summary>
    /// The getter always returns the empty instance, so reading this property never shows what was
    /// set; the setter skips ending values and activates a new process at once, without charging
    /// action points, money or resources as StartBuilding does.
    /// </summary>
    public StringPropertyWithTarget AddBuildingToProvince
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            if (value.IsEnding)
                return;
            PlayerProvince targetProvince = Owner.GetProvince(value.TargetId);
            ProvinceBuilding building =GlobalManager.Instance.Buildings.GetBuilding(value.Value);
            // Requiring the building to be neither active nor in process keeps a second copy of
            // the same building from starting in that province.
            if (building != null && targetProvince != null && !targetProvince.IsBuildingActive(value.Value) && !targetProvince.IsBuildingInProcess(value.Value))
            {
                ProvinceBuildingProcess process = new ProvinceBuildingProcess(building, targetProvince);
                process.Activate();
            }
        }
    }
    
    public ProvinceBuilding GetBuildingDefinition(string buildingId)
    {
        if (GlobalManager.Instance != null && GlobalManager.Instance.Buildings != null)
            return GlobalManager.Instance.Buildings.GetBuilding(buildingId);
        return null;
    }

    public void Update()
    {
        var provinces = Owner.Provinces;
        for (int i = provinces.Count - 1; i >= 0; i--)
        {
            var province = provinces[i];
            HandleProvinceBuildings(province);
        }
    }

    public void StartBuilding(ProvinceBuilding buildingDefinition, PlayerProvince province)
    {
        // Null input, a province owned by another player, or a refusal from CanStartBuilding
        // returns before anything is charged or added.
        if (buildingDefinition == null || province == null || province.Owner != Owner || !province.CanStartBuilding(Owner, buildingDefinition, false))
            return;

        // Action points and money are deducted up front; StopBuilding refunds the money but not
        // the action points.
        Owner.ActionPoints.ParameterValue -= buildingDefinition.ActionPointsCost;
        Owner.Economy.Money.ParameterValue -= buildingDefinition.MoneyCost;

        var process = new ProvinceBuildingProcess(buildingDefinition, province);
        province.BuildingProcessList.Add(process);

        // The resource cost stays counted as in use until the process completes in
        // HandleProvinceBuildings or is cancelled through StopBuilding.
        AddResourcesInUse(buildingDefinition.ResourcesCost);

        if (province.Owner.IsHumanPlayer)
        {
            GlobalManager.Instance.notificationCenter.PushNotification(new ProvinceBuildingNotification(process));
        }
    }


    public void StopBuilding(string buildingId, PlayerProvince province)
    {
        if (province == null)
            return;

        // If no process for this id is found, the overload below returns without changing
        // anything.
        ProvinceBuildingProcess process = province.GetBuildingInProcess(buildingId);

        StopBuilding(process);
    }

    public void StopBuilding(ProvinceBuildingProcess process)
    {
        if (process == null)
            return;

        ProvinceBuilding building = process.BuildingDefinition;
        Owner.Economy.Money.ParameterValue += building.MoneyCost;
        AddResourcesInUse(-building.ResourcesCost);

        // TimeToEnd is set to -1, and the process is then removed from its own target province's
        // list.
        process.TimeToEnd = -1;
        process.TargetProvince.BuildingProcessList.Remove(process);
    }

    private void HandleProvinceBuildings(PlayerProvince province)
    {
        if (province == null)
            return;

        var buildingProcess = province.BuildingProcessList;
        // Iterating backwards lets RemoveAt(i) run inside the loop; going forwards would skip the
        // entry after each removed one.
        for (int i = buildingProcess.Count - 1; i >=0 ; i--)
        {
            var process = buildingProcess[i];
            // When NextDay returns true, the building is activated, dropped from the list, and its
            // reserved resources released.
            if (process.NextDay())
            {
                process.Activate();
                buildingProcess.RemoveAt(i);
                AddResourcesInUse(-process.BuildingDefinition.ResourcesCost);
            }
        }
    }

    /// <summary>
    /// Positive amounts reserve resources for buildings and negative amounts release them.
    /// </summary>
    private void AddResourcesInUse(int resources)
    {
        Owner.Economy.NaturalResources.AddResourcesInUseByBuildings(resources);
    }
}
