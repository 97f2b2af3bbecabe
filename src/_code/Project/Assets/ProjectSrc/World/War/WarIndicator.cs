/*
 * Shows flags for a war's two sides and ends the war from its button. Start fills the attacker
 * leader's flag and up to two further members of its PlayersInBlock, hiding unused ally slots. The
 * defender side does the same, except that its leader icon shows its block leader's flag when it
 * belongs to a block. A tooltip names both leaders.
 */
using UnityEngine;

public class WarIndicator : MonoBehaviour
{
	public War war;

	public UIButton fullButton;

	public UITexture attackLiderIcon;

	public UITexture attackAllay;

	public UITexture attackAllay2;

	public UITexture defendLiderIcon;

	public UITexture defendAllay;

	public UITexture defendAllay2;

	private void Start()
	{
		attackLiderIcon.mainTexture = war.AttackersLider.Country.flagTex;
		// Ally slots read indices 1 and 2 and skip index 0, e.g. a block of 2 players fills
		// attackAllay and hides attackAllay2.
		if (war.AttackersLider.PlayersInBlock.Count > 1)
		{
			attackAllay.mainTexture = war.AttackersLider.PlayersInBlock[1].Country.flagTex;
		}
		else
		{
			attackAllay.gameObject.SetActive(value: false);
		}
		if (war.AttackersLider.PlayersInBlock.Count > 2)
		{
			attackAllay2.mainTexture = war.AttackersLider.PlayersInBlock[2].Country.flagTex;
		}
		else
		{
			attackAllay2.gameObject.SetActive(value: false);
		}
		if (war.DefendersLider.MemberOfBlock != null)
		{
			defendLiderIcon.mainTexture = war.DefendersLider.MemberOfBlock.Leader.Country.flagTex;
		}
		else
		{
			defendLiderIcon.mainTexture = war.DefendersLider.Country.flagTex;
		}
		if (war.DefendersLider.PlayersInBlock.Count > 1)
		{
			defendAllay.mainTexture = war.DefendersLider.PlayersInBlock[1].Country.flagTex;
		}
		else
		{
			defendAllay.gameObject.SetActive(value: false);
		}
		if (war.DefendersLider.PlayersInBlock.Count > 2)
		{
			defendAllay2.mainTexture = war.DefendersLider.PlayersInBlock[2].Country.flagTex;
		}
		else
		{
			defendAllay2.gameObject.SetActive(value: false);
		}
		TooltipsDescription component = GetComponent<TooltipsDescription>();
		component.SetText("War between " + war.AttackersLider.Country.interialName + " and " + war.DefendersLider.Country.interialName);
	}

	public void OnButton(UIButton src)
	{
		if (src == fullButton && war != null)
		{
			GlobalManager.Instance.war.TryEndWar(war, war.AttackersLider);
		}
	}
}
