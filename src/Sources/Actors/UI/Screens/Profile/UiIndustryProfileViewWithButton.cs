/*
 * Extends the industry profile view with a single action button that starts an industry program
 * when the level is available and offers a refund when one is running. Each UpdateMe refreshes the
 * button's enabled state, colour and label, then picks a background set from the current state.
 * OnEnable caches the localized button texts, and LoadIndustryLevel triggers a refresh after the
 * base class loads the level.
 */
using UnityEngine;
using UnityEngine.UI;
public class UiIndustryProfileViewWithButton : UiIndustryProfileView
{

	#region Fields

	[SerializeField] private Text buttonLabel;
	[SerializeField] private Button activateButton;
	[SerializeField] private Image panelBackgroundImage;
	[SerializeField] private Image iconBackgroundImage;
	[SerializeField] private Image titleBackgroundImage;
	/// <summary>
	/// Only one of these three is applied per refresh; states matching none of them leave the
	/// images as they were.
	/// </summary>
	[SerializeField] private UiProjectDetails.BackgroundSettings readySettings;
	[SerializeField] private UiProjectDetails.BackgroundSettings activeSettings;
	[SerializeField] private UiProjectDetails.BackgroundSettings disabledSettings;
	
	[Header ("Button settings")]
	[SerializeField] private string   activateIndustryKey = "ACTIVATE_INDUSTRY";
	[SerializeField] private string   cancelIndustryKey = "CANCEL_INDUSTRY";
	[SerializeField] private Color    activeButtonColor = Color.white;
	[SerializeField] private Color    disabledButtonColor = Color.gray;

	#endregion

	#region Properties

	/// <summary>
	/// Filled in OnEnable only when a LanguageManager instance exists; otherwise they stay null and
	/// the label gets no text.
	/// </summary>
	private string ActivateText
	{
		get;
		set;
	}

	private string CancelText
	{
		get;
		set;
	}

	#endregion

	#region Main methods
	protected override void OnEnable()
	{
		base.OnEnable();


		if (LanguageManager.Instance != null)
		{
			LanguageManager langMgr = LanguageManager.Instance;
			ActivateText = langMgr.GetValue(this.activateIndustryKey);
			CancelText =   langMgr.GetValue(this.cancelIndustryKey);
		}
	}

	public override void LoadIndustryLevel(IndustryLevel currentLevel)
	{
		base.LoadIndustryLevel(currentLevel);
		UpdateMe();
	}
	
	public override void UpdateMe()
	{
		base.UpdateMe();
		UpdateButton();

		UiProjectDetails.BackgroundSettings settings = null;
		
		// An available level that cannot be implemented matches no branch below, so its
		// backgrounds are left unchanged.
		if (CurrentState == States.AVAILABLE && CanImplement())
		{
			settings = this.readySettings;
		}
		else if (CurrentState == States.DISABLED)
		{
			settings = this.disabledSettings;
		}
		else if (CurrentState == States.ACTIVE || CurrentState == States.IMPLEMENTING)
		{
			settings = this.activeSettings;
		}

		if (settings != null)
		{
			settings.SetImages(this.panelBackgroundImage, this.titleBackgroundImage, this.iconBackgroundImage);
		}
	}

	public override void OnButtonClick()
	{
		if (CurrentState == States.AVAILABLE)
		{
			base.OnButtonClick();
		}
		else if (CurrentState == States.IMPLEMENTING)
		{
			// The cancel path looks up the running process for this level's program type and does
			// nothing if none is found.
			UiProgramInplementWindow refundWindow = UnityUiRoot.Instance.ProgramWindow;
			PlayerPrograms myPrograms = GlobalManager.Instance.Player.Programs;
			ProgramInProcess currentProcess = GetRunningProcess();
			
			if (currentProcess != null)
			{
				refundWindow.LoadProgramRefund(currentProcess.Owner,
				                            currentProcess.OtherPlayer,
				                            currentProcess.CurrentProgram);
				// The callback dismisses the program on its owner's programs, then calls UpdateMe
				// so the button and backgrounds reflect the new state.
				refundWindow.ShowRefundPopup(delegate
				                             {
					currentProcess.Owner.Programs.DismistProgram(currentProcess.CurrentProgram,
					                                             currentProcess.OtherPlayer);
					UpdateMe();
				});
			}
		}
	}
	
	
	/// <summary>
	/// With no current program this returns true; otherwise it needs CanImplementProgram to pass
	/// and at least one free slot, so zero slots blocks it.
	/// </summary>
	private bool CanImplement()
	{
		if (CurrentProgram != null)
		{
			return (CurrentPlayer.Programs.CanImplementProgram(null, CurrentProgram) &&
				CurrentPlayer.Programs.AvailableSlots > 0);
		}

		return true;
	}

	private void UpdateButton()
	{
		// The button stays usable while implementing, so the running program can be cancelled.
		bool buttonIsInteractable = (CurrentState == States.AVAILABLE && CanImplement())
		|| CurrentState == States.IMPLEMENTING;

		string buttonText = CurrentState == States.IMPLEMENTING ? this.CancelText : this.ActivateText;

		this.activateButton.enabled   = buttonIsInteractable;
		this.activateButton.targetGraphic.color = buttonIsInteractable ? this.activeButtonColor : this.disabledButtonColor;
		this.buttonLabel.text = buttonText;
	}
	

	private ProgramInProcess GetRunningProcess()
	{
		// Reads the global player's programs rather than CurrentPlayer's.
		PlayerPrograms myPrograms = GlobalManager.Instance.Player.Programs;
		Program.ProgramType programType = GetProgramType();
		
		if (programType != Program.ProgramType.none_is_project)
		{
			ProgramInProcess process = myPrograms.GetRunningProgram(programType);
			return process;
		}
		
		return null;
	}
	
	private Program.ProgramType GetProgramType()
	{
		Program.ProgramType result = Program.ProgramType.none_is_project;
		// For example, a Mining_Production level maps to industryToProduction, and any type other
		// than the two listed falls to industryToAgricultre.
		switch (CurrentIndustryLevel.type)
		{
		case IndustryLevel.Type.Mining_Production:
			result= Program.ProgramType.industryToProduction;
			break;
		case IndustryLevel.Type.HT_Services:
			result= Program.ProgramType.industryToServices;
			break;
		default:
			result= Program.ProgramType.industryToAgricultre;
			break;
		}

		return result;
	}
	
	#endregion
}
