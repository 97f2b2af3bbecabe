using UnityEngine;

/// <summary>
/// One unit being built in the army tasks list (ArmyTasksView): its icon, name, progress and days left.
/// </summary>
public class UnitBuildPregress : DailyUpdater
{
	public UITexture icon;
	public UILabel nameLb;
	public UILabel dayLeftLb;
	public UIProgressBar progressBar;

	private Army.BuildUnitTask currentTask;

	public void Setup(Army.BuildUnitTask buildTask)
	{
		currentTask = buildTask;
		icon.mainTexture = buildTask.unitDeff.icon;
		nameLb.text = buildTask.unitDeff.interialName;
		DailyUpdate();
	}

	public bool TaskFinished()
	{
		return currentTask == null || currentTask.IsFinished;
	}

	protected override void DailyUpdate()
	{
		if (currentTask != null)
		{
			progressBar.value = Mathf.Clamp01(currentTask.GetProceessStage());
			dayLeftLb.text = Mathf.Max(0, currentTask.GetDayLeft()).ToString();
		}
	}
}
