/*
 * Tracks a circular menu's visibility through an integer state, where 0 is hidden and 2 is shown,
 * and EndAnimation moves 1 to 2 and 3 to 0. Hide delegates to the attached CircularMenu.
 * CheckButtonsState shows or hides the operation and spy buttons based on the war and block
 * relation between the player and the camera-selected player.
 */
using UnityEngine;

public class CircleMenu : MonoBehaviour
{
	private int state;

	/// <summary>
	/// When set during closing, EndAnimation resets the state to hidden and calls Show again
	/// instead of deactivating the root.
	/// </summary>
	private bool redraw;

	public GameObject root;

	public UIButton diplomacyBtn;

	public UIButton spyBtn;

	public UIButton operationBtn;

	public CircularMenu circularMenu;

	private void Start()
	{
		this.state = 0;
		this.root.SetActive(false);
	}

	public void Show()
	{
		if (this.circularMenu != null)
		{
			CameraController camSelector = GlobalManager.Instance.camSelector;
		}
	}

	public bool IsShow()
	{
		return this.state == 2;
	}

	public bool IsHide()
	{
		return this.state == 0;
	}

	public void Hide()
	{
		if (this.circularMenu != null)
		{
			this.circularMenu.HideMenu();
		}
	}

	public void EndAnimation()
	{
		if (this.state == 1)
		{
			this.state = 2;
		}
		else if (this.state == 3)
		{
			if (!this.redraw)
			{
				this.state = 0;
				this.root.SetActive(false);
			}
			else
			{
				this.state = 0;
				this.redraw = false;
				this.Show();
			}
		}
	}

	private void CheckButtonsState()
	{
		War war = GlobalManager.Instance.war.CountriesIsInWar(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer);
        if (war != null)
        {
            
        }
        else
		{
            this.operationBtn.gameObject.SetActive(false);
        }
        // The spy button is hidden only when the selected player is in the player's own block;
        // without a block, it is always shown.
        if (GlobalManager.Instance.Player.MemberOfBlock != null)
        {
            if (GlobalManager.Instance.Player.MemberOfBlock.IsPlayerInBlock(GlobalManager.Instance.camSelector.SelectedPlayer))
            {
                this.spyBtn.gameObject.SetActive(false);
            }
            else
            {
                this.spyBtn.gameObject.SetActive(true);
            }
		}
        else
		{
            this.spyBtn.gameObject.SetActive(true);
        }

    }

	public void DiplomacyCircleMenu()
	{
		War war = GlobalManager.Instance.war.CountriesIsInWar(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer);
		if (war != null)
		{
		}
	}

	public void SpyCircleMenu()
	{
	}

	public void MilitaryOperation()
	{
		War war = GlobalManager.Instance.war.CountriesIsInWar(GlobalManager.Instance.Player, GlobalManager.Instance.camSelector.SelectedPlayer);
	}
	
}
