/*
 * Window for setting up a new theatre of war. Show binds the theatre to the window and its army
 * view, fills the cost labels, sizes the root collider to fullScreenCollder and opens the window.
 * Update keeps the total and delayed time labels current. Accept only unbinds, while Cancel also
 * calls EndTheatre on the theatre's war.
 */
using UnityEngine;

public class CreateTheatryView : BaseWarTheatreWindow
{
	public UILabel totalTime;

	public UILabel moneyCost;

	public UILabel apCost;

	public UILabel delayedTime;

	public Vector3 fullScreenCollder;

	public TheatreArmyView army;

	public override void OnSpawn(MainMenu mainMenu)
	{
		mainMenu.CreateTheatreNewWindow = this;
	}

	private void Start()
	{
		OnStart();
	}

	private void Update()
	{
		if (curTheatre != null)
		{
			// Total time is the execute days plus the delay, e.g. 10 and 3 show 13.
			totalTime.text = (curTheatre.DayToExecute + curTheatre.DelayedTime).ToString();
			delayedTime.text = curTheatre.DelayedTime.ToString();
		}
	}

	public void Show(TheatreOfWar warTheatre)
	{
		curTheatre = warTheatre;
		army.CurTheatre = warTheatre;
		army.ResetUnitViews();
		totalTime.text = curTheatre.DayToExecute.ToString();
		moneyCost.text = curTheatre.StartingMoneyCost.ToString();
		apCost.text = curTheatre.StartingAPCost.ToString();
		BoxCollider component = root.GetComponent<BoxCollider>();
		component.size = fullScreenCollder;
		Show();
	}

	public void TheatreAccept()
	{
		if (curTheatre != null)
		{
			curTheatre = null;
			army.CurTheatre = null;
		}
		Hide();
	}

	public void TheatreCancel()
	{
		if (curTheatre != null)
		{
			curTheatre.War.EndTheatre();
			curTheatre = null;
			army.CurTheatre = null;
		}
		Hide();
	}
}
