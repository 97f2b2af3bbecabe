/*
 * Shows one unit type with its count. UpdateUnit takes the count from a theatre unit, while the
 * two army variants ask PlayerInfo for the owner's count of that unit definition in the block or
 * in wars.
 */
using UnityEngine;
using TMPro;

public class UnitInTheatreAtProvince : MonoBehaviour
{
    [SerializeField]
    private SimpleSprite unitIconMesh;
    [SerializeField]
    public TextMeshPro unitNrMesh;

    public void UpdateUnit(TheatreUnits unit)
    {
        unitIconMesh.SetSprite(unit.UnitDefinition.UnitSprite);
        unitNrMesh.SetText(unit.UnitsAmount.ToString());
    }

    public void UpdateArmyReserveUnit(ArmyUnit unit, GlobalPlayer owner)
    {
        unitIconMesh.SetSprite(unit.UnitDeff.UnitSprite);

        int unitsAmout = GlobalManager.Instance.PlayerInfo.GetUnitAmountInBlock(owner, unit.UnitDeff, false, false, false);
        unitNrMesh.SetText(unitsAmout.ToString());
    }

    public void UpdateArmyInWarUnit(ArmyUnit unit, GlobalPlayer owner)
    {
        unitIconMesh.SetSprite(unit.UnitDeff.UnitSprite);

        int unitsAmout = GlobalManager.Instance.PlayerInfo.GetUnitAmountInWars(owner, unit.UnitDeff);
        unitNrMesh.SetText(unitsAmout.ToString());
    }
}
