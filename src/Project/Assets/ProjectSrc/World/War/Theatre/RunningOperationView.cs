/*
 * Holds inspector-assigned widgets for a running operation's display. These are grouped into
 * progress, attacker and defender unit grids, and matching left and right side condition icons
 * with their tooltips. It declares no methods beyond what DailyUpdater provides.
 */
using UnityEngine;

public class RunningOperationView : DailyUpdater
{
	[SerializeField]
	private GameObject leftSideProjects;

	[SerializeField]
	private GameObject rightSideProjects;

	[SerializeField]
	private TooltipsDescription leftSideProjectsTooltip;

	[SerializeField]
	private TooltipsDescription rightSideProjectsTooltip;

	/// <summary>
	/// Default key string for the projects tooltip title, replaceable in the inspector.
	/// </summary>
	[SerializeField]
	private string projectsTooltipKey = "UNIT_PROJECT_ATTACK_TOOLTIP_TITLE";

	public UILabel title;

	public UISlider progress;

	public UILabel pogressValue;

	public UILabel pogressChange;

	public UIButton quitButton;

	public UIGrid attackerUnits;

	public UIGrid defenderUnits;

	public UITexture rightSideTerrain;

	public TooltipsDescription rightSideTerrainName;

	public UITexture rightSideWeather;

	public TooltipsDescription rightSideWeatherName;

	public UITexture rightSideNoTransport;

	public TooltipsDescription rightSideNoTransportName;

	public UITexture leftSideTerrain;

	public TooltipsDescription leftSideTerrainName;

	public UITexture leftSideWeather;

	public TooltipsDescription leftSideWeatherName;

	public UITexture leftSideNoTransport;

	public TooltipsDescription leftSideNoTransportName;
}
