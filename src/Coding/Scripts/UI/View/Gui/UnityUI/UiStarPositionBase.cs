/*
 * Base for star-rank views: SetStarsNr shows the first starNr stars and hides the rest, and the
 * default UpdateMe hides every star.
 */
using UnityEngine;

public class UiStarPositionBase : UiBasicView
{
	[SerializeField]
	protected GameObject[] stars;  

	
	public int StarNr
	{
		set;
		get;
	}


	public override void UpdateMe()
	{
		SetStarsNr(0);
	}

	protected void SetStarsNr(int starNr)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < starNr);
		}
	}
}
