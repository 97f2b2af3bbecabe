/*
 * Runs a six-button spy menu through a state field: 0 hidden, 1 opening, 2 open, 3 closing. Show
 * from hidden activates the root, plays every button's TweenScale forward and enters opening. Hide
 * from open plays them in reverse and enters closing, and EndAnimation completes either
 * transition, deactivating the root after closing. Each button handler opens the spy operation
 * window for the player against the camera-selected player with one operation type.
 */
using UnityEngine;

public class CircleSpyMenu : MonoBehaviour
{
	private int state;

	public GameObject root;
	
	public UIButton makeCoreProvinceBtn;
	public UIButton addDissentBtn;
	public UIButton otherCountryRelationBtn;
	public UIButton blockRelationBtn;
	public UIButton armyMoraleLoseBtn;
	public UIButton influencePoliticBtn;

	public UILabel makeCoreProvinceTxt;
	public UILabel addDissentTxt;
	public UILabel otherCountryRelationTxt;
	public UILabel blockRelationTxt;
	public UILabel armyMoraleLoseTxt;
	public UILabel influencePoliticTxt;

	private void Start()
	{
		this.state = 0;
		this.root.SetActive(false);
	}

	public bool IsShow()
	{
		return this.state == 2;
	}

	public bool IsHide()
	{
		return this.state == 0;
	}

	public void Show()
	{
		// Ignored unless the menu is fully hidden, so a Show during opening or closing does
		// nothing.
		if (this.state == 0)
		{
			this.root.SetActive(true);
            // Each of the six buttons needs a TweenScale component; a missing one makes
            // GetComponent return null and this call throw.
            this.makeCoreProvinceBtn.GetComponent<TweenScale>().PlayForward();
            this.addDissentBtn.GetComponent<TweenScale>().PlayForward();
            this.otherCountryRelationBtn.GetComponent<TweenScale>().PlayForward();
            this.blockRelationBtn.GetComponent<TweenScale>().PlayForward();
            this.armyMoraleLoseBtn.GetComponent<TweenScale>().PlayForward();
            this.influencePoliticBtn.GetComponent<TweenScale>().PlayForward();
            this.state = 1;
			this.CheckButtonsState();
		}
	}

	public void Hide()
	{
		// Only a fully open menu can close; a Hide while opening is dropped, and the menu still
		// finishes opening.
		if (this.state == 2)
		{
            this.makeCoreProvinceBtn.GetComponent<TweenScale>().PlayReverse();
            this.addDissentBtn.GetComponent<TweenScale>().PlayReverse();
            this.otherCountryRelationBtn.GetComponent<TweenScale>().PlayReverse();
            this.blockRelationBtn.GetComponent<TweenScale>().PlayReverse();
            this.armyMoraleLoseBtn.GetComponent<TweenScale>().PlayReverse();
            this.influencePoliticBtn.GetComponent<TweenScale>().PlayReverse();
            this.state = 3;
		}
	}

	/// <summary>
	/// Calls in state 0 or 2 leave the state unchanged.
	/// </summary>
	public void EndAnimation()
	{
		if (this.state == 1)
		{
			this.state = 2;
		}
		else if (this.state == 3)
		{
			this.state = 0;
			this.root.SetActive(false);
		}
	}

	private void CheckButtonsState()
	{
    }

    /// <summary>
    /// Opens the window for the make-core operation directly, without the province choosing mode
    /// that StartSpyProgramButton uses for the same type.
    /// </summary>
    public void MakeCoreProvince()
	{
		GlobalManager.Instance.programs.ShowSpyOperationWindow(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer, Program.ProgramType.spyMakeCoreProvince);
	}

    public void AddDissent()
    {
        GlobalManager.Instance.programs.ShowSpyOperationWindow(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer, Program.ProgramType.spyCreateDissent);
    }

    public void OtherCountryRelationLose() {
        GlobalManager.Instance.programs.ShowSpyOperationWindow(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer, Program.ProgramType.spyOtherCntRelation);
    }

    public void BlockRelationLose() {
        GlobalManager.Instance.programs.ShowSpyOperationWindow(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer, Program.ProgramType.spyBlockRelation);
    }

    public void ArmyMoraleLose() {
        GlobalManager.Instance.programs.ShowSpyOperationWindow(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer, Program.ProgramType.spyLoseArmyMorale);
    }

    public void InfluencePolitic() {
        GlobalManager.Instance.programs.ShowSpyOperationWindow(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer, Program.ProgramType.spyInfluencePolitic);
    }

	
}
