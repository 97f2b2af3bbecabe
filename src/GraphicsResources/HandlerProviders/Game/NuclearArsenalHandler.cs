/*
 * Every timeToHandle days, tops up an AI country's nuclear warheads to a target that grows with
 * GDP, as long as its nuclear potential is active. It only builds and never reduces the stockpile.
 */
using UnityEngine;

public class NuclearArsenalHandler : ActionHandler {

	public int timeToHandle = 30;
	public int baseNumber = 2;
	/// <summary>
	/// Warheads added per GDP unit on top of baseNumber.
	/// </summary>
	public float warheadsNumberGDPModifier = 0.001f;

	public NuclearArsenalHandler ()
	{
		HandlerType = ActionHandler.Type.NuclearArsenalHandler;
		handlerName = "Nuclear Arsenal Handler";
	}

	private PlayerNuclearPotential NuclearPotential { get; set; }

	private PlayerGDP GDP { get; set; }

	private Timer GameTimer { get; set; }

	public override void Initialize (AIPlayer aiPlayer)
	{
		SetAIPlayer (aiPlayer);
		GameTimer = GlobalManager.Instance.timer;
		NuclearPotential = CurrentPlayer.NuclearPotential;
		GDP = CurrentPlayer.Economy.GDP;
	}

	public override void HandleAction ()
	{
		if (GameTimer.IsIntervalueHit (timeToHandle)) {
			if (NuclearPotential.IsNuclearPotentialActive) {
				// For example, GDP 5000 × 0.001 rounds to 5, so the target is 2 + 5 = 7, and
				// holding 4 builds 3.
				int warheads = Mathf.RoundToInt (GDP.ParameterValue * warheadsNumberGDPModifier);
				int numberToReach = baseNumber + warheads;
				int currently = NuclearPotential.WarheadsNumber;
				int warheadsToBuild = numberToReach - currently;
				// At or above the target, nothing is built.
				if (warheadsToBuild > 0) {
					NuclearPotential.BuildWarheads (warheadsToBuild);
				}
			}
		}
	}

	public override ActionHandler GetCopyFor (AIPlayer aiPlayer)
	{
		GameObject result = new GameObject ();
		NuclearArsenalHandler copy = result.AddComponent<NuclearArsenalHandler> ();
		copy.baseNumber = baseNumber;
		copy.timeToHandle = timeToHandle;
		copy.warheadsNumberGDPModifier = warheadsNumberGDPModifier;
		copy.Initialize (aiPlayer);
		return copy;
	}
}
