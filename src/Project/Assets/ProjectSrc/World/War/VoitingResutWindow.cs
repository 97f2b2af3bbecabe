/*
 * Voting result popup that registers itself with the main menu as VotingResultWindow when spawned,
 * and calls the inherited OnStart from Start. Each SystemParameterInfo groups the widgets for one
 * system parameter row.
 */
using System;
using UnityEngine;

public class VoitingResutWindow : PopupWidget
{
	[Serializable]
	public class SystemParameterInfo
	{
		public UILabel title;

		public UIGrid currentGrid;

		public UILabel[] modificators;

		public UILabel target;

		public UILabel result;

		public UIButton banBtn;
	}

	public UIButton banVoteBtn;

	public SystemParameterInfo[] systemParametres;

	private GlobalPlayer votingNation;

	private bool isRealVoting;

	public SystemParameterInfo[] SystemParametres => systemParametres;

	public override void OnSpawn(MainMenu mainMenu)
	{
		mainMenu.VotingResultWindow = this;
	}

	private void Start()
	{
		OnStart();
	}
}
