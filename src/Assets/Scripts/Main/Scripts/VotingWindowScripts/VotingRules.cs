/*
 * Holds the tunable rules for the political system: the modifiers and curves that turn the three
 * political parameters into game effects, and the configured political systems with their
 * follow-up events. Awake loads localization for each configured system and builds a lookup list
 * ordered by system type, and Start then registers each system's two "ignored" events with the
 * global event manager, so both must run before GetPoliticSystem or the Player* methods are used.
 * When a player ignores a parameter or a vote, the matching event is either resolved at once with
 * its first option for non-local players or shown to the local player in a window.
 * VotingRevokeOption reuses the first option's effects of those same events.
 */
using System.Collections.Generic;
using UnityEngine;

public class VotingRules : MonoBehaviour
{
    /// <summary>
    /// Number of political parameters the player can change simultaneously.
    /// </summary>
    public int maxParemetersChange = 2;

    /// <summary>
    /// Parameters list
    /// </summary>
    public enum ParametersTypeSingle
    {
        EconomyControl,
        PersonalControl,
        Militarism,
    }
    /// <summary>
    /// Must equal the member count of ParametersTypeSingle.
    /// </summary>
    public const int PARAMETERS_NR = 3;

    /// <summary>
    /// Same parameters as ParametersTypeSingle plus None and All; SetupEffects treats All as the
    /// whole vote being revoked and each single parameter as one parameter being revoked.
    /// </summary>
    public enum ParametersTypeForRevoke
    {
        None,
        All,
        EconomyControl,
        PersonalControl,
        Militarism
    }

    #region Economy control bonuses
    public float worldEconomyHossa;

    public int worldHossaEconomyControlMod;

    public float worldEconomyBessa;

    public int worldBessaEconomyControlMod;

    /// <summary>
    /// One step of a threshold table: an input strictly above rangeMin yields mod. UnemployedMod
    /// and PopulationGrowMod scan the table from the end, so entries are expected in ascending
    /// rangeMin order.
    /// </summary>
    [System.Serializable]
    public class RangeMod
    {
        public float rangeMin;
        public int mod;
    }
    public List<RangeMod> unemployedEconomyControlMod = new List<RangeMod>();

    public int ED_LowEconomyControlMod;

    public int ED_MedEconomyControlMod;

    public int ED_HightEconomyControlMod;

    public int warEconomyControlMod;
    #endregion
    #region Personal control bonuses
    public int ED_LowControlMod;

    public int ED_MedControlMod;

    public int ED_HightControlMod;

    public int warControlMod;

    public int coreInOtherCntControlMod;

    public int otherCntHaveCoreControlMod;

    public List<RangeMod> populatioGrowMilitaryMod = new List<RangeMod>();
    #endregion
    #region Militarism bonuses
    public int warMilitaryMod;

    public int coreInOtherCntMilitaryMod;

    public int otherCntHaveCoreMilitaryMod;
    #endregion

    #region Curve modificators
    /// <summary>
    /// Every curve is evaluated on the parameter scaled by PoliticalParamterCurvesMultiplayer, so
    /// the horizontal axis runs from 0 at parameter zero to 1 at the maximum parameter value.
    /// </summary>
    public AnimationCurve economyControlToGdbBonus;
    public AnimationCurve economyControlToMinTaxes;
    public AnimationCurve economyControlToMaxTaxes;
    public AnimationCurve economyControlToDebtBonus;
    public AnimationCurve economyControlToProjectCost;

    public AnimationCurve controlToUnheappy; /// <value>Bonus to unhappy growth.</value>

    public AnimationCurve militarismToArmyMaintenceBonus;
    public AnimationCurve militarismToArmyLimitMod;
    #endregion
    #region Political system
    public List<PoliticSystem> politicSystems = new List<PoliticSystem>();

    public string playerPoliticalSystemChangeKey = "HINT_POLITICAL_SYSTEM_CHANGE";

    public string votingResultKey;
    public string votingSimulationKey;
    public string electionChangeKey;
    public string incomingElectionChangeKey;

    /// <summary>
    /// Filled in Awake in the order Democracy, Autoritarism, Totalitarim so it can be indexed by
    /// system type. If a type is missing from politicSystems, Find yields null and that slot holds
    /// null.
    /// </summary>
    List<PoliticSystem> politicSystemsArray = new List<PoliticSystem>();

    const string localizationNotSet = "NOT SET";

    void Awake()
    {
        foreach (PoliticSystem system in politicSystems)
        {
            system.LoadLocalization();
        }

        PoliticSystem demmocracy = politicSystems.Find (system => system.type == PoliticSystem.Type.Democracy);
        politicSystemsArray.Add (demmocracy);

        PoliticSystem autoritarism = politicSystems.Find (system => system.type == PoliticSystem.Type.Autoritarism);
        politicSystemsArray.Add (autoritarism);

        PoliticSystem totalitarian = politicSystems.Find (system => system.type == PoliticSystem.Type.Totalitarim);
        politicSystemsArray.Add (totalitarian);
    }

    void Start()
    {
        // Requires the global event manager to exist by the time Start runs.
        EventManager eventManager = GlobalManager.Instance.events;

        foreach (PoliticSystem system in politicSystems)
        {
            system.afterIgnoreParameter.LoadLocalization();
            eventManager.AddEventToGlobalList (system.afterIgnoreParameter);

            system.afterIgnoreVoting.LoadLocalization();
            eventManager.AddEventToGlobalList (system.afterIgnoreVoting);
        }
    }

    /// <summary>
    /// Returns the entry at the position equal to the type's integer value. This lookup is correct
    /// only when those integer values match the insertion order in Awake, and it fails if Awake has
    /// not run yet.
    /// </summary>
    public PoliticSystem GetPoliticSystem (PoliticSystem.Type type)
    {
        return politicSystemsArray[(int)type];
    }

    [System.Serializable]
    public class SystemEffectsLocalizationKeys
    {
        public string warRequireNegativeRelationsTextKey = "RELATION_BELOW";
        public string warRequireCasusBelliTextKey = "CASUS_BELLI";
        public string warRequireUeResolutionTextKey = "UN_RESOLUTION_REQ";
        public string noRequiresTextKey = "NO_REQUIREMENTS";
        public string orTextKey = "OR";
        public string coreRequireToAnnexationText = "CORE_PROVINCE";
    }
    public SystemEffectsLocalizationKeys systemEffectsKeys;
    #endregion

    #region Simulation window
    /// <summary>
    /// Converts an integer parameter into the 0..1 curve range. For example, with a maximum of 10,
    /// a parameter of 5 evaluates the curve at 0.5.
    /// </summary>
    public float PoliticalParamterCurvesMultiplayer
    {
        get
        {
            return 1.0f / GlobalPlayer.MAX_SYSTEM_PARAMETERS;
        }
    }

    /// <summary>
    /// Settings for all political system windows. 
    /// </summary>
    #region Settings simulation window description
    [System.Serializable]
    public class ParametersDescription
    {
        public ParametersTypeSingle parameterType;
        public string windowTitleKey;
        public Sprite mainIcon;
        public List<DescriptionParagraphy> descriptions;
    }

    [System.Serializable]
    public class SystemDescription
    {
        public PoliticSystem.Type politicSystem;
        public string windowTitleKey;
        public Sprite mainIcon;
        public List<DescriptionParagraphy> descriptions;
        public List<SystemIcons> modificators;
    }

    [System.Serializable]
    public class DescriptionParagraphy
    {
        public string paragraphyTitleKey;
        public Sprite paragraphyIcon;
        public string paragraphyTextKey;
    }

    [System.Serializable]
    public class SystemIcons
    {
        public Sprite spriteIcon;
        public string iconTextKey;
    }

    public List<SystemDescription> simulationWindowSystemDescription = new List<SystemDescription>();

    public List<ParametersDescription> simulationWindowParameterDescription = new List<ParametersDescription>();
    #endregion
    #endregion

    public void PlayerIgnoredParameter (GlobalPlayer player)
    {
        PoliticSystem system = player.PoliticSystem;

        if (system.useIgnoreParameterEvent)
        {
            WorldEvent votingEvent = system.afterIgnoreParameter;

            if (votingEvent == null || votingEvent.options.Count == 0)
            {
                return;
            }

            // The player is set on the shared template before copying, so the copy carries it and
            // the template keeps the last player assigned.
            votingEvent.eventPlayer = player;

            EventManager eventManager = GlobalManager.Instance.events;

            WorldEvent copyEvent = votingEvent.GetCopy();

            // Players other than the local one get the first option applied at once. The local
            // player sees the event window and chooses.
            if (player != GlobalManager.Instance.Player && copyEvent.options.Count > 0)
            {
                eventManager.SelectEventOption (copyEvent, copyEvent.options[0], player, true);
            } else
            {
                eventManager.ShowEventWindow (copyEvent, player);
            }
        }
    }

    public void PlayerIgnoredVoting (GlobalPlayer player)
    {
        PoliticSystem system = player.PoliticSystem;

        // Unlike PlayerIgnoredParameter, the shared event is used directly without a copy.
        if (system.useIgnoreVotingEvent)
        {
            WorldEvent votingEvent = system.afterIgnoreVoting;

            if (votingEvent == null || votingEvent.options.Count == 0)
            {
                // This early return also skips the achievement check below, so a system that uses
                // the event but has none configured never triggers the achievement.
                return;
            }

            votingEvent.eventPlayer = player;

            EventManager eventManager = GlobalManager.Instance.events;

            if (player != GlobalManager.Instance.Player && votingEvent.options.Count > 0)
            {
                eventManager.SelectEventOption (votingEvent, votingEvent.options[0], player, true);
            } else
            {
                eventManager.ShowEventWindow (votingEvent, player);
            }
        }

        // Checked for every human player whether or not the system uses the ignore-voting event.
        AchievementsManager p_AchievementsManager = AchievementsManager.Instance;

        if (player.IsHumanPlayer && p_AchievementsManager != null)
        {
            p_AchievementsManager.CheckAchievement (p_AchievementsManager.IgnoredVotingAchievement);
        }
    }

    /// <summary>
    /// Linear search returning the first matching entry, or null when no description is configured
    /// for the type.
    /// </summary>
    public SystemDescription GetSystemDescription (PoliticSystem.Type currentSystem)
    {
        foreach (SystemDescription description in simulationWindowSystemDescription)
        {
            if (description.politicSystem == currentSystem)
            {
                return description;
            }
        }

        return null;
    }

    /// <summary>
    /// Linear search returning the first entry for the parameter, or null when none is configured.
    /// </summary>
    public ParametersDescription GetPoliticParameterDescription (ParametersTypeSingle currentParameter)
    {
        foreach (ParametersDescription description in simulationWindowParameterDescription)
        {
            if (description.parameterType == currentParameter)
            {
                return description;
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the GDP grow bonus.
    /// </summary>
    /// <returns>The GDP grow bonus.</returns>
    /// <param name="economyControl">Economy control.</param>
    public float GetGdpGrowBonus (int economyControl)
    {
        return economyControlToGdbBonus.Evaluate (economyControl * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the minimum taxes.
    /// </summary>
    /// <returns>The minimum taxes.</returns>
    /// <param name="economyControl">Economy control.</param>
    public float GetMinTaxes (int economyControl)
    {
        return economyControlToMinTaxes.Evaluate (economyControl * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the max taxes.
    /// </summary>
    /// <returns>The max taxes.</returns>
    /// <param name="economyControl">Economy control.</param>
    public float GetMaxTaxes (int economyControl)
    {
        return economyControlToMaxTaxes.Evaluate (economyControl * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the debt bonus.
    /// </summary>
    /// <returns>The debt bonus.</returns>
    /// <param name="economyControl">Economy control.</param>
    public float GetDebtBonus (int economyControl)
    {
        return economyControlToDebtBonus.Evaluate (economyControl * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the project cost bonus.
    /// </summary>
    /// <returns>The project cost bonus.</returns>
    /// <param name="economyControl">Economy control.</param>
    public float GetProjectCostBonus (int economyControl)
    {
        return economyControlToProjectCost.Evaluate (economyControl * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the unheappy mod.
    /// </summary>
    /// <returns>The unheappy mod.</returns>
    /// <param name="personalControl">Personal control.</param>
    public float GetUnheappyMod (int personalControl)
    {
        return controlToUnheappy.Evaluate (personalControl * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the army cost modifier.
    /// </summary>
    /// <returns>The army cost mod.</returns>
    /// <param name="militarism">Militarism.</param>
    public float GetArmyCostMod (int militarism)
    {
        return militarismToArmyMaintenceBonus.Evaluate (militarism * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the army limit mod.
    /// </summary>
    /// <returns>The army limit mod.</returns>
    /// <param name="militarism">Militarism.</param>
    public float GetArmyLimitMod (int militarism)
    {
        return militarismToArmyLimitMod.Evaluate (militarism * PoliticalParamterCurvesMultiplayer);
    }

    /// <summary>
    /// Gets the unempoyed mod.
    /// </summary>
    /// <returns>The unempoyed mod.</returns>
    /// <param name="unwork">Unwork.</param>
    public int UnemployedMod (float unwork)
    {
        // The scan runs from the highest threshold down and returns the first one the input
        // exceeds. For example, with thresholds 0.05, 0.1 and 0.2 and an input of 0.15, the 0.2
        // entry fails and the 0.1 entry's mod is returned. An input of exactly 0.1 falls through
        // to the 0.05 entry because the comparison is strict.
        for (int index = unemployedEconomyControlMod.Count - 1; index >= 0; --index)
        {
            if (unwork > unemployedEconomyControlMod[index].rangeMin)
            {
                return unemployedEconomyControlMod[index].mod;
            }
        }

        // Reached when the table is empty or the input does not exceed even the lowest threshold.
        return 0;
    }

    /// <summary>
    /// Same top-down threshold scan as UnemployedMod, over the population growth table.
    /// </summary>
    public int PopulationGrowMod (float grow)
    {
        for (int index = populatioGrowMilitaryMod.Count - 1; index >= 0; --index)
        {
            if (grow > populatioGrowMilitaryMod[index].rangeMin)
            {
                return populatioGrowMilitaryMod[index].mod;
            }
        }

        return 0;
    }
}

/// <summary>
/// Event option representing the choice to revoke a vote or a parameter. Its effects are borrowed
/// from the political system's ignore events so that revoking matches the consequence of ignoring.
/// </summary>
public class VotingRevokeOption : WorldEventOption
{
    public VotingRules.ParametersTypeForRevoke revokeType;

    public VotingRevokeOption (VotingRules.ParametersTypeForRevoke type,
        string key,
        string secondKey = null)
    {
        revokeType = type;
        // The displayed text comes from the localization key, with an optional second key's text
        // appended after a space.
        this.interialText = LanguageManager.Instance.GetValue (key);

        if (secondKey != null)
        {
            this.interialText += " " + LanguageManager.Instance.GetValue (secondKey);
        }
    }

    public void SetupEffects (GlobalPlayer player)
    {
        PoliticSystem system = player.PoliticSystem;

        VotingRules votingRules = GlobalManager.Instance.voting;

        // All borrows the first option's effects of the ignore-voting event. A single parameter
        // borrows from the ignore-parameter event. None leaves effects as they were. When the
        // system does not use the relevant event or the event has no options, effects is cleared
        // to null.
        if (revokeType == VotingRules.ParametersTypeForRevoke.All)
        {
            if (system.useIgnoreVotingEvent && system.afterIgnoreVoting.options.Count > 0)
            {
                WorldEventOption option = system.afterIgnoreVoting.options[0];
                // The option's effects value is assigned directly rather than rebuilt.
                this.effects = option.effects;
            } else
            {
                this.effects = null;
            }
        } else if (revokeType != VotingRules.ParametersTypeForRevoke.None)
        {
            if (system.useIgnoreParameterEvent && system.afterIgnoreParameter.options.Count > 0)
            {
                WorldEventOption option = system.afterIgnoreParameter.options[0];
                this.effects = option.effects;
            } else
            {
                this.effects = null;
            }
        }
    }
}
