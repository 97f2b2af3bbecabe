/*
 * Every timeBetweenHandle days, checks whether an AI country meets the HDI and resource conditions
 * of its industry level and steers its ProjectHandler toward whichever one is missing. When both
 * are met and the economy allows advancing, it starts the next industry level program.
 */
using UnityEngine;

public class IndustryProfileHandler : ActionHandler {

	public int timeBetweenHandle = 30;
	/// <summary>
	/// Looked up lazily through Projects and cached once found; the lookup repeats while it is
	/// still null.
	/// </summary>
	private ProjectHandler projects;

	public IndustryProfileHandler ()
	{
		HandlerType = ActionHandler.Type.IndustryProfileHandler;
		handlerName = "Industry Profile Handler";
	}

	private PlayerHDI CurrentHDI { get; set; }

	private PlayerResources CurrentResources { get; set; }

	private GlobalPlayerEconomy PlayerEconomy { get; set; }

	private Timer GameTimer { get; set; }

	private ProjectHandler Projects { get {
		if (projects == null) {
			projects = (ProjectHandler)AiPlayer.GetHandler (ActionHandler.Type.ProjectHandler);
		}
		return projects;
	}}

	public override void Initialize (AIPlayer aiPlayer)
	{
		base.Initialize (aiPlayer);
		PlayerEconomy = CurrentPlayer.Economy;
		CurrentHDI = PlayerEconomy.HDI;
		CurrentResources = PlayerEconomy.NaturalResources;
		GameTimer = GlobalManager.Instance.timer;
	}

	public override void HandleAction ()
	{
		if (GameTimer.IsIntervalueHit (timeBetweenHandle)) {
			// Mode switching happens on every interval hit, even when advancing is not possible.
			if (HandleCurrentProfile ()) {
				if (PlayerEconomy.CheckIfCanAdvanceToNextIndustrialLevel ()) {
					Program program = PlayerEconomy.GetNextIndustryLevelProgram ();
					if (program != null) {
						CurrentPlayer.Programs.ImplementProgram (program);
					}
				}
			}
		}
	}

	public override ActionHandler GetCopyFor (AIPlayer aiPlayer)
	{
		GameObject result = new GameObject ();
		IndustryProfileHandler copy = result.AddComponent<IndustryProfileHandler> ();
		copy.timeBetweenHandle = timeBetweenHandle;
		copy.Initialize (aiPlayer);
		return copy;
	}

	/// <summary>
	/// HDI shortfall takes priority over resource shortfall when choosing the project mode. The
	/// method returns true only when both conditions hold, because == binds tighter than
	/// &amp;&amp;.
	/// </summary>
	private bool HandleCurrentProfile ()
	{
		bool shouldAdvance = true;
		IndustryLevel level = PlayerEconomy.CurrentIndustryLevel;
		bool hasResourceConditions = CurrentResources.CheckIndustryLevelResources (level);
		bool hasHdiConditions = CurrentHDI.CheckIndustryLevelHDI (level);

		ProjectHandler projHandler = Projects;
		if (projHandler != null) {
			if (!hasHdiConditions) {
				projHandler.SetHdiBoostMode ();
			} else if (!hasResourceConditions) {
				projHandler.SetResourcesBoostMode ();
			} else {
				projHandler.SetDefaultMode ();
			}
		}

		return hasResourceConditions && hasHdiConditions == shouldAdvance;
	}

}
