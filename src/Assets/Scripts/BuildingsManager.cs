/*
 * Holds the serialized catalogue of province buildings and building effect settings, answers
 * lookups by building id or effect type, and rebuilds the circular building menu. SpawnMenu
 * empties the menu object under the UI root, creates one hidden entry per available building from
 * the prefab, and then asks the menu to lay out its buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingsManager : MonoBehaviour
{
    #region Prefabs
    [SerializeField]
    private ProvinceBuildingCircleButton menuButtonPrefab;

    [SerializeField]
    private UiCircleBuildingAtProvince buildingInCircleMenuPrefab;
    #endregion

    #region serialized_private
    [SerializeField, HideInInspector]
    private List<ProvinceBuilding> availableBuildings = new List<ProvinceBuilding>();

    [SerializeField, HideInInspector]
    private List<ProvinceBuildingEffectSettings> effectSettings = new List<ProvinceBuildingEffectSettings>();
    #endregion

    public bool ShowEffectSettings { get; set; }

    public List<ProvinceBuilding> AvailableBuildings
    {
        get
        {
            return availableBuildings;
        }

        set
        {
            availableBuildings = value;
        }
    }

    public List<ProvinceBuildingEffectSettings> EffectSettings
    {
        get
        {
            return effectSettings;
        }

        set
        {
            effectSettings = value;
        }
    }

    /// <summary>
    /// A linear search with List.Find that returns the first building whose BuildingId equals the
    /// id, or the type's default (null for a class) when none matches, so callers must check the
    /// result; with duplicate ids only the first is ever found.
    /// </summary>
    public ProvinceBuilding GetBuilding(string buildingId)
    {
        var item = AvailableBuildings.Find(delegate (ProvinceBuilding obj)
        {
            return obj.BuildingId == buildingId;
        });

        return item;
    }

    /// <summary>
    /// Same search by effect type: the first matching setting wins, and a missing type yields the
    /// default rather than an error.
    /// </summary>
    public ProvinceBuildingEffectSettings GetEffectSettings(ProvinceBuildingEffectType effectType)
    {
        return EffectSettings.Find(delegate (ProvinceBuildingEffectSettings obj)
        {
            return obj.EffectType == effectType;
        });
    }

    public void SpawnMenu()
    {
        var menu = UnityUiRoot.Instance.BuildingInProvinceCircularMenu;

        Transform menuTransform = menu.transform;
        // Each child is detached before Destroy because Destroy only takes effect at the end of
        // the frame; without SetParent(null) childCount would never drop and this loop would not
        // end, and stale entries would still be counted by CalculateButtons.
        while (menuTransform.childCount > 0)
        {
            Transform currentChild = menuTransform.GetChild(0);

            currentChild.SetParent(null);
            Destroy(currentChild.gameObject);
        }
        //construct building
        foreach (var building in AvailableBuildings)
        {
            var placedBuilding = Instantiate(buildingInCircleMenuPrefab);
            placedBuilding.transform.SetParent(menuTransform);
            // SetParent keeps world position by default and can alter the scale, so local scale is
            // reset to one after parenting.
            placedBuilding.transform.localScale = Vector3.one;
            placedBuilding.LoadBuilding(building);
            placedBuilding.gameObject.SetActive(false);
        }

        menu.CalculateButtons();
    }
}
