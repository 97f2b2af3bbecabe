using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The edges of the world map in the game scene. The map wraps around from east to west:
/// provinces near those borders get a copy on the other side. The north border can be moved
/// down by levels (the world above it is black).
/// </summary>
public class WorldBorders : MonoBehaviour
{
    public enum ProvinceBorderType
    {
        None,
        Central,
        EastBorder,
        WestBorder
    }

    private static WorldBorders instance;
    public static WorldBorders Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    private Transform northWorldBorder;
    [SerializeField]
    private Transform southWorldBorder;
    [SerializeField]
    private Transform eastWorldBorder;
    [SerializeField]
    private Transform westWorldBorder;

    /// <summary>
    /// Width of the band along the east and west borders whose provinces are copied to the other side
    /// </summary>
    [SerializeField]
    private float borderToSwichProvinces = 5f;

    /// <summary>
    /// Position (z) of the north border for each level, level 1 first; level 0 is the map's own border
    /// </summary>
    [SerializeField]
    private List<float> northBorderLevels = new List<float>();

    private float defaultNorthBorderZ;

    public Transform NorthWorldBorder { get { return northWorldBorder; } }
    public Transform SouthWorldBorder { get { return southWorldBorder; } }
    public Transform EastWorldBorder { get { return eastWorldBorder; } }
    public Transform WestWorldBorder { get { return westWorldBorder; } }
    public float BorderToSwichProvinces { get { return borderToSwichProvinces; } }

    public int CurrentNorthBorderLevel { get; private set; }

    public float WorldWidth
    {
        get { return eastWorldBorder.position.x - westWorldBorder.position.x; }
    }

    /// <summary>
    /// Height of the whole map, whatever the north border level
    /// </summary>
    public float WorldHeight
    {
        get { return defaultNorthBorderZ - southWorldBorder.position.z; }
    }

    /// <summary>
    /// Lowest x of the map (its west border)
    /// </summary>
    public float HorizontMin
    {
        get { return westWorldBorder.position.x; }
    }

    /// <summary>
    /// Longest distance between two points of the map, east and west being joined
    /// </summary>
    public float MaxMapDistance
    {
        get
        {
            float halfWidth = WorldWidth * 0.5f;
            float height = WorldHeight;
            return Mathf.Sqrt(halfWidth * halfWidth + height * height);
        }
    }

    void Awake()
    {
        instance = this;
        defaultNorthBorderZ = northWorldBorder.position.z;
        CurrentNorthBorderLevel = 0;
    }

    public void SetNorthBorderLevel(int level)
    {
        CurrentNorthBorderLevel = Mathf.Clamp(level, 0, northBorderLevels.Count);

        Vector3 pos = northWorldBorder.position;
        pos.z = CurrentNorthBorderLevel > 0 ? northBorderLevels[CurrentNorthBorderLevel - 1] : defaultNorthBorderZ;
        northWorldBorder.position = pos;
    }

    public ProvinceBorderType CheckIfProvinceIsOnBorderOfWorld(ProvinceOnMap province)
    {
        if (province.MaxXPos > eastWorldBorder.position.x - borderToSwichProvinces)
        {
            return ProvinceBorderType.EastBorder;
        }

        if (province.MinXPos < westWorldBorder.position.x + borderToSwichProvinces)
        {
            return ProvinceBorderType.WestBorder;
        }

        return ProvinceBorderType.None;
    }
}
