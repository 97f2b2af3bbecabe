/*
 * Holds the scenario's nuclear settings behind read-only properties and tracks which players
 * currently have an active nuclear potential. InitializeManager loads the cancel text, destroys
 * attack copies whose attacker is gone, then rebuilds the player state from every player of the
 * countries provider. Between rebuilds, players queued in PlayersWithStateChange are brought into
 * the active list by UpdatePlayersState. CheckIfPlayerCanAttack reads that list before it asks the
 * attacker's potential and the war opponent. GetNuclearAttacksCopy instantiates the attack prefabs
 * for an owner and records every copy, so that InitializeManager and DisposeManager can destroy
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenario's nuclear warheads settings (costs, build time, maintenance, resources, required projects,
/// cooldown, damage, attack conditions) and the players whose nuclear potential is active.
/// </summary>
public class NuclearWarheadsManager : MonoBehaviour
{
    [Header("Warheads")]
    [SerializeField]
    private int moneyToBuildWarhead = 10;
    [SerializeField]
    private int timeToBuildWarhead = 30;
    [SerializeField]
    private int moneyMaintenancePerWarhead = 1;
    [SerializeField]
    private int resourcesPerWarhead = 1;

    /// <summary>
    /// Projects the player must have active to own a nuclear potential
    /// </summary>
    [SerializeField]
    private List<string> requiredProjects = new List<string>();

    [Header("Attacks")]
    [SerializeField]
    private int cooldownBetweenAttacks = 30;
    [SerializeField]
    private float environmentalDamagePerWarhead = 0.01f;
    [SerializeField]
    private float maxDamagePerAttack = 0.1f;
    /// <summary>
    /// Templates only: callers get instantiated copies from GetNuclearAttacksCopy, never these
    /// objects.
    /// </summary>
    [SerializeField]
    private List<NuclearAttackBase> nuclearAttacks = new List<NuclearAttackBase>();

    /// <summary>
    /// Conditions to use an attack, one container by political system
    /// </summary>
    [SerializeField]
    private List<NuclearAttackConditionContainer> conditionsList = new List<NuclearAttackConditionContainer>();
    [SerializeField]
    private NuclearAttackConditionsLocalization conditionLocalization;

    [Header("Texts")]
    [SerializeField]
    private string attackSuccessKey = "NUCLEAR_ATTACK_SUCCESS";
    [SerializeField]
    private string attackFailKey = "NUCLEAR_ATTACK_FAIL";
    [SerializeField]
    private string doYouWantToCancelKey = "DO_YOU_WANT_CANCEL";

    /// <summary>
    /// Filled only by UpdatePlayersState. A player whose change has not been processed yet still
    /// counts with its previous state in CheckIfPlayerCanAttack.
    /// </summary>
    private List<GlobalPlayer> playersWithActivePotential = new List<GlobalPlayer>();
    private List<GlobalPlayer> playersWithStateChange = new List<GlobalPlayer>();
    /// <summary>
    /// Every copy ever handed out, kept so that InitializeManager and DisposeManager can destroy
    /// them.
    /// </summary>
    private List<NuclearAttackBase> attacksCopies = new List<NuclearAttackBase>();

    public int MoneyToBuildWarhead { get { return moneyToBuildWarhead; } }
    public int TimeToBuildWarhead { get { return timeToBuildWarhead; } }
    public int MoneyMaintenancePerWarhead { get { return moneyMaintenancePerWarhead; } }
    public int ResourcesPerWarhead { get { return resourcesPerWarhead; } }
    public List<string> RequiredProjects { get { return requiredProjects; } }
    public int CooldownBetweenAttacks { get { return cooldownBetweenAttacks; } }
    public float EnvironmentalDamagePerWarhead { get { return environmentalDamagePerWarhead; } }
    public float MaxDamagePerAttack { get { return maxDamagePerAttack; } }
    public List<NuclearAttackConditionContainer> ConditionsList { get { return conditionsList; } }
    public NuclearAttackConditionsLocalization ConditionLocalization { get { return conditionLocalization; } }
    public string AttackSuccessKey { get { return attackSuccessKey; } }
    public string AttackFailKey { get { return attackFailKey; } }
    /// <summary>
    /// Null until InitializeManager has run.
    /// </summary>
    public string DoYouWantToCancelText { get; private set; }

    /// <summary>
    /// Players whose nuclear potential was switched on or off since the last UpdatePlayersState
    /// </summary>
    public List<GlobalPlayer> PlayersWithStateChange { get { return playersWithStateChange; } }

    public void InitializeManager()
    {
        DoYouWantToCancelText = LanguageManager.Instance.GetValue(doYouWantToCancelKey);

        // attacks of players that are gone (new game) go with them
        for (int i = attacksCopies.Count - 1; i >= 0; i--)
        {
            NuclearAttackBase attack = attacksCopies[i];
            if (attack == null || attack.AttackerPlayer == null)
            {
                if (attack != null)
                {
                    Destroy(attack.gameObject);
                }
                // The loop runs from the end, so RemoveAt does not shift the entries still to
                // visit. A copy that Unity has already destroyed also compares equal to null, and
                // it is only dropped from the list.
                attacksCopies.RemoveAt(i);
            }
        }

        // When GlobalManager.Instance.Countries is null, the active list stays empty after this
        // call.
        InitializePlayersState();
    }

    /// <summary>
    /// Reads the state of every player again
    /// </summary>
    public void InitializePlayersState()
    {
        playersWithActivePotential.Clear();
        playersWithStateChange.Clear();

        CountriesProvider countries = GlobalManager.Instance.Countries;
        if (countries != null)
        {
            // Every player is queued as changed, so the following UpdatePlayersState reads the
            // state of all of them into the list that was just cleared.
            playersWithStateChange.AddRange(countries.Gplayers);
        }

        UpdatePlayersState();
    }

    public void UpdatePlayersState()
    {
        foreach (GlobalPlayer player in playersWithStateChange)
        {
            // Players without a NuclearPotential keep their current membership, which is none
            // right after InitializePlayersState.
            if (player == null || player.NuclearPotential == null)
            {
                continue;
            }

            bool isActive = player.NuclearPotential.IsNuclearPotentialActive;
            // The Contains check keeps each player in the list at most once, even if it was queued
            // twice.
            if (isActive && !playersWithActivePotential.Contains(player))
            {
                playersWithActivePotential.Add(player);
            }
            else if (!isActive)
            {
                playersWithActivePotential.Remove(player);
            }
        }

        // The queue is emptied after each pass, so callers add players to PlayersWithStateChange
        // first and then call this method.
        playersWithStateChange.Clear();
        // Drops null entries, which the loop above never removes.
        playersWithActivePotential.RemoveAll(player => player == null);
    }

    public bool CheckIfPlayerCanAttack(GlobalPlayer attacker, War war)
    {
        if (attacker == null || war == null || !playersWithActivePotential.Contains(attacker))
        {
            return false;
        }

        PlayerNuclearPotential potential = attacker.NuclearPotential;
        if (!potential.IsNuclearAttackAvailableToUse())
        {
            return false;
        }

        NuclearAttackOpponent opponent = potential.GetNuclearOpponent(war);
        if (opponent == null)
        {
            return false;
        }

        // The opponent's conditions are recalculated on every check, so the answer reflects the
        // current state and not a cached one.
        opponent.RecalculateConditions();
        return opponent.ConditionsFullfiled;
    }

    /// <summary>
    /// A copy of every attack for the player, to be set on one war
    /// </summary>
    public List<NuclearAttackBase> GetNuclearAttacksCopy(GlobalPlayer owner)
    {
        List<NuclearAttackBase> copies = new List<NuclearAttackBase>();
        foreach (NuclearAttackBase attack in nuclearAttacks)
        {
            if (attack == null)
            {
                continue;
            }

            // Each call makes a new set of copies. Calling twice for one owner leaves two sets in
            // attacksCopies until DisposeManager runs, or until InitializeManager finds their
            // attacker gone.
            NuclearAttackBase copy = Instantiate(attack);
            // Copies live under the manager's transform, next to it in the hierarchy.
            copy.transform.SetParent(transform);
            copy.AttackerPlayer = owner;
            copies.Add(copy);
            attacksCopies.Add(copy);
        }

        return copies;
    }

    public void DisposeManager()
    {
        foreach (NuclearAttackBase attack in attacksCopies)
        {
            if (attack != null)
            {
                // Unity's Destroy takes effect at the end of the frame. The list is cleared right
                // away, so the copies are no longer tracked either way.
                Destroy(attack.gameObject);
            }
        }

        attacksCopies.Clear();
        playersWithActivePotential.Clear();
        playersWithStateChange.Clear();
    }
}
