/*
 * Widget for one war in a province's war list. UpdateWar sets the attacker and defender flags and
 * the progress slider. It also fills the two army lists, but only while the pointer hovers and the
 * theatre has started. Hover only flips showUnits, so the army lists change at the next UpdateWar
 * call. Clicking opens the running theatre window for a started theatre, or asks to end an ended
 * player war that has an attacker peace negotiation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WarLayout : BaseHoveClickObject
{
    [SerializeField]
    private GameObject warRoot;
    [SerializeField]
    private SimpleSprite attackContryFlagMesh;
    [SerializeField]
    private SimpleSprite defendContryFlagMesh;
    [SerializeField]
    private SimpleSprite sliderMesh;

    [SerializeField]
    private ArmyInTheatreAtProvince attackerArmy;
    [SerializeField]
    private ArmyInTheatreAtProvince defenderArmy;

	private War currWar;
    
    private bool showUnits;

    public void UpdateWar(War war, GlobalPlayer owner)
    {
        currWar = war;
        // Half-filled when there is no theatre, showing neither side ahead.
        float sliderValue = 0.5f;
        if (war.Theatre != null)
        {
            TheatreOfWar theatre = war.Theatre;
            if (theatre.LeftSidePlayer.Player != null && theatre.RightSidePlayer.Player != null)
            {
                TheatreParticipator attacker;
                TheatreParticipator defender;
                // The left side is treated as the attacker unless its player is temporary; in that
                // case the sides are swapped for the flags and army lists.
                if (!theatre.LeftSidePlayer.Player.IsTemporaryPlayer)
                {
                    attacker = theatre.LeftSidePlayer;
                    defender = theatre.RightSidePlayer;
                }
                else
                {
                    attacker = theatre.RightSidePlayer;
                    defender = theatre.LeftSidePlayer;
                }
                attackContryFlagMesh.SetSprite(attacker.Player.Country.flagSprite);
                defendContryFlagMesh.SetSprite(defender.Player.Country.flagSprite);

                if (showUnits && theatre.TheatreState == TheatreOfWar.State.WasStarted)
                {
                    attackerArmy.UpdateWarList(attacker);
                    defenderArmy.UpdateWarList(defender);
                }
                else
                {
                    attackerArmy.UpdateWarList(null);
                    defenderArmy.UpdateWarList(null);
                }
            }

            // Progress is read for the left-side participator and mapped onto 0..1: -100 gives 0,
            // 0 gives 0.5 and 100 gives 1.
            TheatreParticipator player = theatre.LeftSidePlayer;
            float fillAmount = war.Theatre.GetProgressForParticipator(player);
            sliderValue = (fillAmount + 100f) / 200f; 
        }
        else if (war.AttackersLider != null && war.DefendersLider != null)
        {
            // Without a theatre, the war leaders' flags are used and both army lists are cleared.
            attackContryFlagMesh.SetSprite(war.AttackersLider.Country.flagSprite);
            defendContryFlagMesh.SetSprite(war.DefendersLider.Country.flagSprite);

            attackerArmy.UpdateWarList(null);
            defenderArmy.UpdateWarList(null);
        }

        sliderMesh.Fillout = sliderValue;
    }

    /// <summary>
    /// Always true, so this widget reports a click tooltip.
    /// </summary>
    public override bool HaveClickTooltip
    {
        get
        {
            return true;
        }
    }

    public override void OnHoverIn()
    {
        showUnits = true;
    }

    public override void OnHoverOut()
    {
        showUnits = false;
    }

    public override void OnClick()
    {
        if(currWar != null && currWar.Theatre != null)
        {
            TheatreOfWar war = currWar.Theatre;
            if (war.TheatreState == TheatreOfWar.State.WasStarted)
            {
                UnityUiRoot.Instance.RunningTheatreWindow.Show(war);
            }
            else if(currWar.IsPlayerWar && war.TheatreState == TheatreOfWar.State.WasEnded)
            {
                PeaceNegotiation peace = war.War.PeaceNegotiationAttacker;
                if(peace != null)
                {
                    // Ending is requested for the human player, and only when an attacker peace
                    // negotiation exists.
                    GlobalManager.Instance.war.TryEndWar(war.War, GlobalManager.Instance.Player);
                }
            }
        }
    }
}
