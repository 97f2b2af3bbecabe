/*
 * Decides on each call whether an AI country facing elections revokes voting results. When
 * allowed, it tries revoking all of them, rolling against a curve of the summed parameter changes.
 * Otherwise it may revoke one parameter, trying the smallest change first. Each path ends in
 * exactly one ApplyVotingResults call, with None when no roll succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElectionsHandler : ActionHandler {
	private class ParameterChange {
		public float ValueChange { get; set; }

		public VotingRules.ParametersTypeForRevoke ParameterToRevoke { get; set; }
	}

	/// <summary>
	/// Maps one parameter's change to the probability of revoking it; read by
	/// HandleRevokeParameter.
	/// </summary>
	public AnimationCurve revokeParameterProbability = new AnimationCurve ();
	/// <summary>
	/// Maps the sum of the three parameter changes to the probability of revoking all results.
	/// </summary>
	public AnimationCurve revokeAllParametersProbability = new AnimationCurve ();

	public ElectionsHandler ()
	{
		HandlerType = ActionHandler.Type.ElectionsHandler;
		handlerName = "Elections Handler";
	}

	public override void HandleAction ()
	{
		if (CurrentPlayer.ShouldReactElections) {
			HandleElections ();
		}
	}

	public override ActionHandler GetCopyFor (AIPlayer aiPlayer)
	{
		GameObject result = new GameObject ();
		ElectionsHandler copy = result.AddComponent<ElectionsHandler> ();
		// The curves are reference types, so copies share them with this instance.
		copy.revokeAllParametersProbability = revokeAllParametersProbability;
		copy.revokeParameterProbability = revokeParameterProbability;
		copy.Initialize (aiPlayer);
		return copy;
	}

	private void HandleElections ()
	{
		
		// Revoking all takes priority over revoking a single parameter when both are allowed.
		if (CurrentPlayer.CanRevokeAllVotingResult) {
			HandleRevokeAll ();
		} else if (CurrentPlayer.CanRevokeOneParameterVotingResult) {
			HandleRevokeParameter ();
		} else {
			CurrentPlayer.ApplyVotingResults (VotingRules.ParametersTypeForRevoke.None);
		}
	}

	private void HandleRevokeAll ()
	{
		// The militarism, economy control and personal control changes are summed into one value
		// for the curve.
		int value = CurrentPlayer.Militarism.GetParameterChangeInNextElection ();
		value += CurrentPlayer.EconomyControl.GetParameterChangeInNextElection ();
		value += CurrentPlayer.Control.GetParameterChangeInNextElection ();
		if (CheckIfShouldRevoke (value, revokeAllParametersProbability)) {
			CurrentPlayer.ApplyVotingResults (VotingRules.ParametersTypeForRevoke.All);
		} else {
			CurrentPlayer.ApplyVotingResults (VotingRules.ParametersTypeForRevoke.None);
		}
	}

	private void HandleRevokeParameter ()
	{
		List<ParameterChange> changes = new List<ParameterChange> ();
		ParameterChange nextChange = new ParameterChange ();
		nextChange.ValueChange = CurrentPlayer.Militarism.GetParameterChangeInNextElection ();
		nextChange.ParameterToRevoke = VotingRules.ParametersTypeForRevoke.Militarism;
		changes.Add (nextChange);

		nextChange = new ParameterChange ();
		nextChange.ValueChange = CurrentPlayer.EconomyControl.GetParameterChangeInNextElection ();
		nextChange.ParameterToRevoke = VotingRules.ParametersTypeForRevoke.EconomyControl;
		changes.Add (nextChange);

		nextChange = new ParameterChange ();
		nextChange.ValueChange = CurrentPlayer.Control.GetParameterChangeInNextElection ();
		nextChange.ParameterToRevoke = VotingRules.ParametersTypeForRevoke.PersonalControl;
		changes.Add (nextChange);

		// Sorted ascending, so the parameter with the smallest change gets the first roll, and the
		// first success is the only one applied.
		changes.Sort (CompareParameterChange);

		foreach (var change in changes) {
			if (CheckIfShouldRevoke (change.ValueChange, revokeParameterProbability)) {
				CurrentPlayer.ApplyVotingResults (change.ParameterToRevoke);
				return;
			}
		}

		CurrentPlayer.ApplyVotingResults (VotingRules.ParametersTypeForRevoke.None);
	}

	/// <summary>
	/// Evaluates the curve at the value and compares a uniform roll in 0 to 1 against it. For
	/// example, a curve value of 0.3 revokes in about 30% of calls, and a curve value of 1 or more
	/// always revokes.
	/// </summary>
	private bool CheckIfShouldRevoke (float value, AnimationCurve probabilityCurve)
	{
		float probability = probabilityCurve.Evaluate (value);
		float probabilityToApply = UnityEngine.Random.Range (0f, 1f);
		bool result = probabilityToApply <= probability;

		return result;
	}

	private int CompareParameterChange (ParameterChange parameter, ParameterChange nextParameter)
	{
		return parameter.ValueChange.CompareTo (nextParameter.ValueChange);
	}
}
