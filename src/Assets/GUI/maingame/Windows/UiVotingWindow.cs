/*
 * Election result dialog. OnSpawn collects child parameter views and builds five fixed options:
 * accept, revoke economy, revoke personal control, revoke militarism and revoke all. Show fills
 * the title and accept text, refreshes every parameter view and then binds the options, by index,
 * to a pool of decision buttons. A chosen option comes back through SelectOption, or a parameter
 * view calls RevokeOnelVotingResult. That path applies the result only when the player may vote,
 * and it always hides the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UiVotingWindow : UiBaseWindow
{
    private GlobalPlayer currPlayer;

    private UiVotingParameterView[] paramters;

    public Transform optionsRoot;
    public UiVotingDecisionView optionPrefab;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private string votingTitleKey = "VOTING";
    [SerializeField]
    private string votingSimulationTitleKey = "VOTING_SIMULATION";
    [SerializeField]
    private string acceptVotingResultKey = "ACCEPT";
    [SerializeField]
    private string revokeVotingResultKey = "REVOKE";
    [SerializeField]
    private string closeVotingSimulationKey = "CLOSE";
    [SerializeField]
    private string economyControlRevokeKey = "ECONOM_FREEDOM_VS_INTERV";
    [SerializeField]
    private string personalControlRevokeKey = "PERSONAL_FREEDOM_VS_CONTROL";
    [SerializeField]
    private string militarismControlRevokeKey = "PACIFISM_VS_MILITARISM";
    [SerializeField]
    private string RevokeAllKey = "REVOKE_ALL";
    [SerializeField]
    private string systemWillChangeToKey = "SYSTEM_WILL_CHANGE_TO";
    
    private List<UiVotingDecisionView> optionButtons= new List<UiVotingDecisionView>();


    /// <summary>
    /// The order of this list decides which button each option is bound to in LoadEvents.
    /// </summary>
    private List<VotingRevokeOption> eventOptions = new List<VotingRevokeOption>();
	private VotingRevokeOption acceptOption;
	private VotingRevokeOption revokeEconomyOption;
	private VotingRevokeOption revokeControlOption;
	private VotingRevokeOption revokeMilitarismOption;
	private VotingRevokeOption revokeAllOption;


	/// <summary>
	/// False when no player has been shown yet; in that case the window acts as a read-only
	/// simulation.
	/// </summary>
	public bool CanVote
    {
        get { return currPlayer != null && currPlayer.ShouldReactElections; }
    }



	/// <summary>
	/// Include-inactive search so that parameter views which start disabled are still wired to this
	/// window.
	/// </summary>
	public override void OnSpawn()
	{
		UnityUiRoot.Instance.VotingWindow = this;
		
        paramters = this.GetComponentsInChildren<UiVotingParameterView>(true);
        foreach (var p in paramters)
        {
            p.ParentVotingWindow = this;
        }

		acceptOption = new VotingRevokeOption( VotingRules.ParametersTypeForRevoke.None, string.Empty, null);
		eventOptions.Add(acceptOption);

		revokeEconomyOption = new VotingRevokeOption( VotingRules.ParametersTypeForRevoke.EconomyControl, revokeVotingResultKey , economyControlRevokeKey);
		eventOptions.Add(revokeEconomyOption);

		revokeControlOption = new VotingRevokeOption( VotingRules.ParametersTypeForRevoke.PersonalControl, revokeVotingResultKey , personalControlRevokeKey);
		eventOptions.Add(revokeControlOption);

		revokeMilitarismOption = new VotingRevokeOption( VotingRules.ParametersTypeForRevoke.Militarism, revokeVotingResultKey , militarismControlRevokeKey);
		eventOptions.Add(revokeMilitarismOption);

		revokeAllOption = new VotingRevokeOption( VotingRules.ParametersTypeForRevoke.All, RevokeAllKey , null);
		eventOptions.Add(revokeAllOption);


	}


	/// <summary>
	/// Without voting rights, the accept button becomes a close button and the title switches to
	/// the simulation title. Otherwise the three post-election parameter values are summed and
	/// mapped to a political system. If that differs from the current one, "(sentence name)" is
	/// appended to the accept text, giving for example "A (S N)" for accept text A, sentence S and
	/// system name N. Buttons are bound after the window is shown.
	/// </summary>
	public void Show(GlobalPlayer player)
	{
		currPlayer = player;
		bool canMakeDecision = currPlayer.ShouldReactElections;

		if (!CanVote)
		{
			acceptOption.interialText = LanguageManager.Instance.GetValue(closeVotingSimulationKey);
			titleText.text = LanguageManager.Instance.GetValue(votingSimulationTitleKey);
		}
		else
		{
            string accept = LanguageManager.Instance.GetValue(acceptVotingResultKey);
            // check system
            int economicSum = player.EconomyControl.GetParameterValueAfterNextElection();
            int controlSum = player.Control.GetParameterValueAfterNextElection();
            int militarismSum = player.Militarism.GetParameterValueAfterNextElection();
            PoliticSystem.Type currentPoliticSystem = player.PoliticSystem.type;
            PoliticSystem.Type change = player.GetPoliticSystemFromParametersSum(economicSum + controlSum + militarismSum);
            if (currentPoliticSystem != change)
            {
                PoliticSystem system = GlobalManager.Instance.voting.GetPoliticSystem(change);
                string systemSentence = LanguageManager.Instance.GetValue(systemWillChangeToKey);
                string systemName = string.Format("({0} {1})", systemSentence, system.interialName);
                accept = string.Format("{0} {1}", accept, systemName);

            }

            acceptOption.interialText = accept;
			titleText.text = LanguageManager.Instance.GetValue(votingTitleKey);
		}

		foreach (var p in paramters)
		{
			p.Show(currPlayer, canMakeDecision);
		}

		this.Show();

		LoadEvents(currPlayer, canMakeDecision);
	}
	
	
	/// <summary>
	/// Grows the button pool to match the five options. Each button i is bound to eventOptions[i]
	/// and refreshed with SetupEffects. Before rebinding, a button whose current option's parameter
	/// will not change in the next election is hidden and skipped; a null parameter skips this
	/// check.
	/// </summary>
	private void LoadEvents(GlobalPlayer currPLayer, bool canMakeDecision)
	{

        if (optionButtons.Count < eventOptions.Count)
        {
            AddOptions(eventOptions.Count - optionButtons.Count);
        }
        for (int i = 0; i < optionButtons.Count; i++)
        {
            UiVotingDecisionView optionButton = optionButtons[i];

            if (optionButton.CurrentEventOption != null)
            {
                IVotingParameter vote = currPlayer.GetVotingParameter(optionButton.CurrentEventOption.revokeType);
                if (vote != null && vote.GetParameterChangeInNextElection() == 0)
                {
                    optionButton.gameObject.SetActive(false);
                    continue;
                }           
            }

            if (i < eventOptions.Count)
            {
                VotingRevokeOption option = eventOptions[i];
                option.SetupEffects(currPlayer);
                optionButton.CurrentEventOption = option;



                if (CanShowVotingButton(optionButton, currPlayer, canMakeDecision))
                {
                    optionButton.gameObject.SetActive(true);
                }
                else
                {
                    optionButton.gameObject.SetActive(false);
                }
            }
            else
            {
                optionButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Accept is always visible, including in simulation. Revoke buttons need decision rights plus
    /// the matching player permission: the all-parameters permission for revoke all, and the
    /// one-parameter permission otherwise.
    /// </summary>
    private bool CanShowVotingButton(UiVotingDecisionView optionButton, GlobalPlayer player, bool canMakeDecision)
    {
        VotingRules.ParametersTypeForRevoke type = optionButton.CurrentEventOption.revokeType;
        if (type == VotingRules.ParametersTypeForRevoke.None)
        {
            return true;
        }
        else if (type == VotingRules.ParametersTypeForRevoke.All)
        {
            return canMakeDecision && player.CanRevokeAllVotingResult;
        }
        else
        {
            return canMakeDecision && player.CanRevokeOneParameterVotingResult;
        }
    }

    /// <summary>
    /// Applies the result only with voting rights, but closes the window in every case.
    /// </summary>
    public void AcceptVotingResult()
    {
        if (CanVote)
        {
            currPlayer.ApplyVotingResults(VotingRules.ParametersTypeForRevoke.None);
        }
        HideWindow();
    }

    /// <summary>
    /// The revoke paths unpause the game timer before applying the result.
    /// </summary>
    public void RevokeAllVotingResult()
    {
        if (CanVote)
        {
            GlobalManager.Instance.timer.Unpause();
            currPlayer.ApplyVotingResults(VotingRules.ParametersTypeForRevoke.All);
        }
        HideWindow();
    }

    public void RevokeOnelVotingResult(VotingRules.ParametersTypeForRevoke type)
    {
        if (CanVote)
        {
            GlobalManager.Instance.timer.Unpause();
            currPlayer.ApplyVotingResults(type);
        }
        HideWindow();
    }

    /// <summary>
    /// Dispatches by reference to the options built in OnSpawn. Any other option is ignored.
    /// </summary>
    public void SelectOption(VotingRevokeOption eventOption)
    {
        if (eventOption == acceptOption)
        {
            AcceptVotingResult();
        }

        else if (eventOption == revokeAllOption)
        {
            RevokeAllVotingResult();
        }

        else if (eventOption == revokeEconomyOption || eventOption == revokeControlOption || eventOption == revokeMilitarismOption)
        {
            RevokeOnelVotingResult(eventOption.revokeType);
        }
    }


    private void AddOptions(int nr)
    {

        for (int i = 0; i < nr; i++)
        {
            AddOption();
        }
    }

    /// <summary>
    /// New buttons start inactive and get a back-reference to this window; LoadEvents decides their
    /// visibility.
    /// </summary>
    private void AddOption()
    {
        UiVotingDecisionView newOption = Instantiate(optionPrefab);
        newOption.transform.SetParent(optionsRoot);
        newOption.transform.localScale = Vector3.one;
        newOption.VotingWindow = this;
        newOption.gameObject.SetActive(false);
        optionButtons.Add(newOption);
    }
}
