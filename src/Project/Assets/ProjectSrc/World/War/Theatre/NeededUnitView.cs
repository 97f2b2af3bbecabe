/*
 * Displays one force that an operation needs: its unit id as the name, an amount, and the unit's
 * icon fetched from the world data. The one-argument SetValues shows the force's own number, and
 * the other overload lets a caller show any text instead.
 */
using UnityEngine;

public class NeededUnitView : MonoBehaviour
{
	[SerializeField]
	private UITexture unitIcon;

	[SerializeField]
	private UILabel unitName;

	[SerializeField]
	private UILabel neededAmount;

	private MilitaryUnit unitDescription;

	public UITexture UnitIcon
	{
		get
		{
			return unitIcon;
		}
		set
		{
			unitIcon = value;
		}
	}

	public UILabel UnitName
	{
		get
		{
			return unitName;
		}
		set
		{
			unitName = value;
		}
	}

	public UILabel NeededAmount
	{
		get
		{
			return neededAmount;
		}
		set
		{
			neededAmount = value;
		}
	}

	public MilitaryUnit UnitDescription
	{
		get
		{
			return unitDescription;
		}
		set
		{
			unitDescription = value;
		}
	}

	public void SetValues(Operation.NeededForce neededUnit)
	{
		SetValues(neededUnit, neededUnit.number.ToString());
	}

	public void SetValues(Operation.NeededForce neededUnit, string customValue)
	{
		if (neededUnit != null)
		{
			unitName.text = neededUnit.unitID;
			neededAmount.text = customValue;
			// An empty id skips the icon lookup and leaves whatever texture was shown before.
			if (neededUnit.unitID != string.Empty)
			{
				WorldDataProvider worldData = GlobalManager.Instance.WorldData;
				unitIcon.mainTexture = worldData.GetUnit(neededUnit.unitID).icon;
			}
		}
	}
}
