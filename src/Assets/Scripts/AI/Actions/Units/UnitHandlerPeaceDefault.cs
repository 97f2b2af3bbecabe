/*
 * Periodically steers an AI player's army toward a target strength in peacetime. Each HandleAction
 * call advances a day counter. Once the counter reaches daysBetweenHandle, it computes a power
 * limit, refreshes neededUnits, then recruits if below the limit or trims if above, and resets the
 * counter. Initialize must run before HandleAction because it sets the player reference.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitHandlerPeaceDefault : UnitHandlerBase
{
	public int daysBetweenHandle = 5;
	public float armyLimitPercentage = 0.5f;

	[SerializeField]
	private int daysBetweenHandleCounter;
	private GlobalPlayer player;

	public UnitHandlerPeaceDefault()
	{
		handlerName = "Unit handler peace default";
		HandlerType = Type.UnitHandlerPeaceDefault;
	}

	public override void HandleAction()
	{
		// The counter starts at 0 and only increments on skipped calls, so with 5 the handling
		// happens on every sixth call.
		if (daysBetweenHandleCounter >= daysBetweenHandle)
		{
			calculatedArmyLimit = GetArmyPowerLimit();
			neededUnits = CalculateDesiredUnitsAmount(neededUnits);
			int armyPoints = player.Army.ArmyPower.ParameterValue;
			// When armyPoints equals the limit, neither branch runs.
			if (armyPoints < calculatedArmyLimit)
			{
				HandleUnitShopping();
			}
			else if (armyPoints > calculatedArmyLimit)
			{
				RemoveUnitExcess(neededUnits);
			}

			daysBetweenHandleCounter = 0;
		}
		else
		{
			daysBetweenHandleCounter++;
		}
	}

	public override void Initialize(AIPlayer aiPlayer)
	{
		SetAIPlayer(aiPlayer);

		player = AiPlayer.Player;

		// Capping at 1 keeps the limit from exceeding the clamped power cap.
		if (armyLimitPercentage > 1) {
			armyLimitPercentage = 1;
		}
	}

	/// <summary>
	/// Gets a copy of itself.
	/// </summary>
	/// <returns>The copy for.</returns>
	/// <param name="aiPlayer">Ai player.</param>
	public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
	{
		GameObject go = new GameObject();
		UnitHandlerPeaceDefault result = go.AddComponent<UnitHandlerPeaceDefault>();

		result.armyLimitPercentage = armyLimitPercentage;
		result.daysBetweenHandle = daysBetweenHandle;
		result.unitSettings = unitSettings;
		result.unitsPriority = unitsPriority;
		result.maxArmyLimit = maxArmyLimit;
		// Runs after the fields are copied so the percentage cap applies to the copied value.
		result.Initialize(aiPlayer);

		return result;
	}

	private void HandleUnitShopping()
	{
		foreach (NeededUnit neededUnit in neededUnits)
		{
			MilitaryUnit unitDeffinition = GlobalManager.Instance.WorldData.GetUnit(neededUnit.unitId);
			ArmyUnit armyUnit = player.Army.GetUnit(unitDeffinition);

			bool hasSufficientAP = player.ActionPoints.ParameterValue >= unitDeffinition.recruitmentAPPrice;
			bool hasSufficientMoney = player.Economy.Money.ParameterValue > unitDeffinition.GetRecruitmentCost(player);

			if (neededUnit.desiredAmount > armyUnit.Number && CurrentPlayer.Militarism.IsUnitUnlocked(unitDeffinition) && hasSufficientAP && hasSufficientMoney)
			{
				player.Army.BuildUnit(unitDeffinition, 1);
				// Only one unit is bought per handling pass: the first entry in neededUnits that
				// passes every check.
				break;
			}
		}
	}

	private int GetArmyPowerLimit()
	{
		// Example: a TotalPowerLimit of 250 with maxArmyLimit 200 and 0.5 clamps to 200 and yields
		// 100. A result of 2.1 would round up to 3.
		int totalArmyPower = Mathf.Clamp(player.Army.ArmyPower.TotalPowerLimit, 0, maxArmyLimit);
		return Mathf.CeilToInt(totalArmyPower * armyLimitPercentage);
	}
}
