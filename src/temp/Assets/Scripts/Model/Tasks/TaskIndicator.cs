using UnityEngine;
using System.Collections;


public class TaskIndicator : BaseGuiSpawnElement
{
	public UILabel taskName;		// Value for UILabel controll - name of the task

	public UILabel desctiption;		// Value for UILabel controll - current description

	public UILabel scoreToWin;		// Value for UILabel controll - score that will be awarded on task success	

	public UIButton resignButton;	// Button for task resigning
   
    public UILabel moneyLabel;

    public UILabel apLabel;

    public GameObject moneyObject;

    public GameObject apObject;
	
	UISprite backgroundUI;		// A sprite for UI for this task

	[HideInInspector]
	public Task task;			// The task itself
	
	[HideInInspector]
	public TaskWindow taskWindow;	// A task window that created this object
	
	
	// Use this for initialization
	void Start ()
	{
		// set up fields and font sizes
		backgroundUI = GetComponent<UISprite>();
		
		// Fonts are set up once, when the indicator first starts.
		SetupFonts(transform);
	}
	
	
	// Function that refreshes competely UI's for this task
	public void	Refresh()
	{
		// Reactivate the UIsprite - it "forces" a redrawing of the sprite
		if((backgroundUI != null) && (gameObject.activeInHierarchy == true))
		{
			// StartCoroutine cannot run on an inactive GameObject in Unity, hence the
			// activeInHierarchy check.
			StartCoroutine(ReactivateSprite(backgroundUI));
		}
	}
	
	
	// Coroutine used to disable-enable sprite on UI
	IEnumerator	ReactivateSprite(UISprite sprite)
	{
		sprite.enabled = false;
		// Keeps the sprite disabled until the end of the frame, then re-enables it.
		yield return(new WaitForEndOfFrame());
		
		sprite.enabled = true;
	}
	
	
	// Function called when task button are pressed
	public void	ResignTask()
	{
		// With no task assigned, nothing is resigned but the window still refreshes.
		if(task != null)
		{
			// Do the resign
			GlobalManager.Instance.tasks.ResignTask(task);
		}
		
		if(taskWindow != null)
		{
			// refresh the window
			taskWindow.RefreshTask();
		}
	}
	
	
	// Function that disable/enable whole UI for this butotn
	public void UpdateUI(bool setActive)
	{
		// backgroundUI is assigned in Start. Before that, this call does nothing.
		if(backgroundUI != null)
			backgroundUI.gameObject.SetActive(setActive);
	}

    public void SetMoney(int money) {
        SetLabelValue(money, moneyLabel, moneyObject);
    }

    public void SetActionPoints(int ap) {
        SetLabelValue(ap, apLabel, apObject);
    }

    /// <summary>
    /// Here the parameter gameObject hides Component.gameObject. A value of 0 hides that object and
    /// leaves the label's old text in place.
    /// </summary>
    public void SetLabelValue(int value, UILabel label, GameObject gameObject) {
        bool state = (value != 0);
        gameObject.SetActive(state);
        if(state) {
            label.text = value.ToString();
        }
    }

}
