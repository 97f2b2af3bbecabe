/// <summary>
/// Kind of a province building effect, used to pick its icon and text (<see cref="ProvinceBuildingEffectSettings"/>).
/// </summary>
public enum ProvinceBuildingEffectType
{
    Economy,
    Resources,
    Population,
    Happiness,
    Military,
    Science
}
