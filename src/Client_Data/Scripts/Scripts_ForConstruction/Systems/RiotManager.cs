/*
 * Runs the riot cycle for a country: HandleRiots rolls a chance for each unhappy province, and
 * CreateRiot turns the chosen province into a temporary rebel player with its own army and an
 * internal war against its former owner. TriggerWin, TriggerLose or TriggerWinAsSupportedRiot then
 * end that war and raise a follow-up event built from CustomEventSettings set in the inspector.
 * The owner's RiotPlayer field is the shared state: while it is set for anyone in the block, no
 * new riot is rolled, and SetRiotOnCooldown adds a cooldown afterwards. Awake must run first,
 * since it localizes the event settings and builds UnitsAvailableForRebels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class RiotManager : MonoBehaviour
{
    /// <summary>
    /// Source of the data property below; it is read without a null check, so a scenario must be
    /// assigned.
    /// </summary>
    [SerializeField]
    private Scenario currentScenario;
    public GameData data
    {
        get
        {
            return CurrentScenario.gameData;
        }
    }
    public Scenario CurrentScenario
    {
        get
        {
            return currentScenario;
        }
    }

    /// <summary>
    /// Interval setting only; this class never reads it, and HandleRiots rolls once per call.
    /// </summary>
    [Tooltip("Time between checking if riot is possible (in days)")]
    public int timeBetweenRiotCheck = 7;

    /// <summary>
    /// Compared with &gt;= in HandleMadProvince, so a province exactly at this level still rolls.
    /// </summary>
    [Tooltip("Only provinces with unhappiness higher than that value will try to randomize riot")]
    public float unhappyLevelToTryRiot = 0.1f;

    /// <summary>
    /// HandleMadProvince riots when a roll in [0,1] is &lt;= unhappyLevel * this value; at 0.5
    /// unhappiness and 0.1 the chance is about 5%.
    /// </summary>
    [Tooltip("When trying to start riot, will check if: randomResult >= unhappyLevel * thisParameter ")]
    public float modifierForRandomization = 0.1f;
    /// <summary>
    /// Sampled in AddRebelsArmy with the owner's average province unhappiness clamped to 0..1; the
    /// result scales how much of the owner's power limit becomes rebel units.
    /// </summary>
    [Tooltip("Use this curve to set amount of rebels for each level of unhappiness")]
    public AnimationCurve unhappyToRiotersRatio;

    /// <summary>
    /// Passed as is to SetRiotCooldown on the non-temporary side of a finished riot war.
    /// </summary>
    public int cooldownAfterRiots = 100;

    /// <summary>
    /// Operation names looked up in CreateRiot; names that are unknown or belong to static
    /// operations are dropped.
    /// </summary>
    public List<string> operationAdvantageForPlayer = new List<string>();

    [HideInInspector]
    [SerializeField]
    CustomEventSettings whatAfterWinEvent;
    [HideInInspector]
    [SerializeField]
    CustomEventSettings whatAfterWinEventBlockLeader;
    [HideInInspector]
    [SerializeField]
    CustomEventSettings whatAfterLoseEvent;
    [HideInInspector]
    [SerializeField]
    CustomEventSettings whatAfterLoseEventBlockLeader;
    [HideInInspector]
    [SerializeField]
    CustomEventSettings whatAfterWinAsSupportedRiot;

    /// <summary>
    /// Applied only in TriggerWinAsSupportedRiot, to the first option of the supported-riot event.
    /// </summary>
    [SerializeField]
    RiotSupportRewardModifier whatAfterWinAsSupportedRiotModifiers = new RiotSupportRewardModifier();

    /// <summary>
    /// Paired by index with rebelUnitsAmount in CreateUnitsList and AddRebelsArmy; AddRebelsArmy
    /// refuses to run unless both lists are non-empty and equal in length.
    /// </summary>
    [HideInInspector]
    public List<string> unitsForRebels;
    /// <summary>
    /// In AddRebelsArmy these numbers are relative weights, not unit counts: each is divided by the
    /// sum of all entries.
    /// </summary>
    [HideInInspector]
    public List<int> rebelUnitsAmount;

    /// <summary>
    /// Built once by CreateUnitsList in Awake; it stays null until then.
    /// </summary>
    public List<IntValue> UnitsAvailableForRebels
    {
        get;
        private set;
    }

    /// <summary>
    /// Settings handed to CreateNewCountry for every province split off after a riot.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    Country newCountrySettings;

    [HideInInspector]
    [SerializeField]
    bool showCountrySettings;

    public Country NewCountrySettings
    {
        get
        {
            return newCountrySettings;
        }
    }

    #region CountrySettings
    public bool ShowCountrySettings
    {
        get
        {
            return showCountrySettings;
        }
        set
        {
            showCountrySettings = value;
        }
    }
    #endregion

    #region CustomEventSettings
    public CustomEventSettings WhatAfterWinAsSupportedRiot
    {
        get
        {
            return whatAfterWinAsSupportedRiot;
        }
    }
    public CustomEventSettings WhatAfterWinEvent
    {
        get
        {
            return whatAfterWinEvent;
        }
    }

    public CustomEventSettings WhatAfterWinEventBlockLeader
    {
        get
        {
            return whatAfterWinEventBlockLeader;
        }
    }

    public CustomEventSettings WhatAfterLoseEvent
    {
        get
        {
            return whatAfterLoseEvent;
        }
    }

    public CustomEventSettings WhatAfterLoseEventBlockLeader
    {
        get
        {
            return whatAfterLoseEventBlockLeader;
        }
    }

    #endregion

    /// <summary>
    /// Inspector description of one follow-up event; GetEvent turns it into a WorldEvent with
    /// exactly one option.
    /// </summary>
    [System.Serializable]
    public class CustomEventSettings
    {
        [SerializeField]
        string titleKey; 
        [SerializeField]
        string textKey; 
        [SerializeField]
        string buttonKey;
        [SerializeField]
        int duration; 
        [SerializeField]
        Sprite iconSprite; 
        [SerializeField]
        Texture image;
        [SerializeField]
        List<EffectValue> effectsList = new List<EffectValue>();

        #region Properties
        public string TitleKey
        {
            get
            {
                return titleKey;
            }
            set
            {
                titleKey = value;
            }
        }
        public string TextKey
        {
            get
            {
                return textKey;
            }
            set
            {
                textKey = value;
            }
        }
        public string ButtonKey
        {
            get
            {
                return buttonKey;
            }
            set
            {
                buttonKey = value;
            }
        }
        public Sprite IconSprite
        {
            get
            {
                return iconSprite;
            }
            set
            {
                iconSprite = value;
            }
        }
        public Texture Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }
        public List<EffectValue> EffectsList
        {
            get
            {
                return effectsList;
            }
            set
            {
                effectsList = value;
            }
        }
        /// <summary>
        /// Not serialized and not read by this class.
        /// </summary>
        public bool ShowInEditor
        {
            get;
            set;
        }
        public int Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }
        #endregion




        /// <summary>
        /// Overwrites each key with its translated text, so it should run only once: a second call
        /// would look up the translated text as a key. A key is kept when the lookup returns an
        /// empty string.
        /// </summary>
        public void LoadLocalization()
        {
            LanguageManager language = LanguageManager.Instance;

            string localizedText;

            localizedText = language.GetValue(TitleKey);
            if (localizedText != string.Empty)
            {
                TitleKey = localizedText;
            }

            localizedText = language.GetValue(TextKey);
            if (localizedText != string.Empty)
            {
                TextKey = localizedText;
            }

            localizedText = language.GetValue(ButtonKey);
            if (localizedText != string.Empty)
            {
                ButtonKey = localizedText;
            }

        }
    }

    /// <summary>
    /// Localization keys; CreateRiot picks RIOT_ON for space provinces and RIOT_IN for all others.
    /// </summary>
    public static string RIOT_IN = "RIOT_IN";
    public static string RIOT_ON = "RIOT_ON";
    public static string RIOT_CAN_SUPPORT = "RIOT_CAN_BE_SUPPORTED";


    /// <summary>
    /// Localization runs here because GetEvent copies the key fields as display text.
    /// </summary>
    private void Awake()
    {
        WhatAfterWinEvent.LoadLocalization();
        WhatAfterWinEventBlockLeader.LoadLocalization();
        WhatAfterLoseEvent.LoadLocalization();
        WhatAfterLoseEventBlockLeader.LoadLocalization();
        WhatAfterWinAsSupportedRiot.LoadLocalization();
        CreateUnitsList();
    }

    /// <summary>
    /// One riot at a time per block: if any member of the player's block already has a riot player,
    /// no new roll is made.
    /// </summary>
    public void HandleRiots(GlobalPlayer player)
    {
        List<GlobalPlayer> blockPlayers = player.PlayersInBlock;

        for (int i = 0; i < blockPlayers.Count; i++)
        {
            GlobalPlayer blockPlayer = blockPlayers[i];
            if (blockPlayer.RiotPlayer != null)
            {
                return;
            }
        }
        HandleRiotGeneration(player);
    }

    /// <summary>
    /// Order matters: RiotPlayer is set on the owner before anything else can roll another riot,
    /// the province is moved before the army is sized, and the war puts the owner as attacker and
    /// the rebels as defender, which TriggerWin and TriggerLose rely on.
    /// </summary>
    public void CreateRiot(GlobalPlayer player, PlayerProvince provinceTakenByRebels, float unhappyLevel)
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        // For example, a province named X yields the player name Riot_Player_X.
        string riotName = "Riot_Player_" + provinceTakenByRebels.Prov.interialName;
        GlobalPlayer riotPlayer = countriesProvider.AddNewTemporaryGlobalPlayer(riotName);
        riotPlayer.name = riotName;

        if (player.IsHumanPlayer)
        {
            GlobalManager.Instance.Separatism.ResetSeparatism();
        }

        player.RiotPlayer = riotPlayer;
        riotPlayer.IsTemporaryPlayer = true;
        riotPlayer.IsRiotPlayer = true;
        // Read here, before AddPlayerProvince below gives the province to the rebels.
        riotPlayer.PlayerLiberator = provinceTakenByRebels.Owner;

        Country riotCountry = riotPlayer.Country;
        riotCountry.CountryType = Country.CountrySourceType.RiotCountry;
        riotCountry.SourceProvinceId = provinceTakenByRebels.Prov.id;
        riotCountry.flagTex = GlobalManager.Instance.Data.others.unheappyIcon;
        riotCountry.flagSprite = player.FlagForRiots;
        riotCountry.SetupCountryName();

        riotPlayer.AddPlayerProvince(provinceTakenByRebels);

        AIManager aiManager = GlobalManager.Instance.AI;
        if (aiManager != null)
        {
            aiManager.SetAIBehaviour(riotPlayer.name, aiManager.riotAIBehaviourObject, true, riotPlayer);
        }

        // Sizes the rebel army from the owner's provinces and power limit, not from the rebel
        // player.
        AddRebelsArmy(riotPlayer, player);

        WarManager war = GlobalManager.Instance.war;

        War riotWar = war.CreateWar(player, riotPlayer, false, false);
        riotWar.IsInternalWar = true;
        riotWar.AddAttacker(player);
        riotWar.AddDefender(riotPlayer);

        // Operations handed to StartRiotTheatre as the owner's advantage.
        List<Operation> advantageOperations = new List<Operation>();
        foreach (var operationName in operationAdvantageForPlayer)
        {
            Operation operation = war.GetOperation(operationName);
            if (operation != null && !operation.isStaticOperation)
            {
                advantageOperations.Add(operation);
            }
        }

        string warText = LanguageManager.Instance.GetValue("WAR");
        string riotString = LanguageManager.Instance.GetValue(provinceTakenByRebels.Prov.isSpaceProvince ? RIOT_ON : RIOT_IN);

        // For the player's own war the theatre starts only after the OK popup is closed, and the
        // game is paused meanwhile.
        if (riotWar.IsPlayerWar)
        {
            // Open popup for player

            UnityUiRoot.Instance.PopupWindow.ShowOkPopup
            (
                
                () => 
                {
                    riotWar.StartRiotTheatre(advantageOperations);
                } ,
                warText,
                $"{riotString} {provinceTakenByRebels.Prov.interialName}",
                type: UiPopupSetupManager.PopupType.rebelOwn,
                pauseGame: true
            );
        }
        else
        {
            // Start theatre for everyone else
            riotWar.StartRiotTheatre(advantageOperations);
            // Other countries' riots start at once and the theatre is accepted without asking;
            // everyone else gets a notification whose focus button moves the camera to the owner's
            // capital.
            riotWar.Theatre.TheatreAccept(false);


            string focusText = LanguageManager.Instance.GetValue("FOCUS");
            string description = $"{riotString} {player.Country.interialName}\n\n{LanguageManager.Instance.GetValue(RIOT_CAN_SUPPORT)}";
            UiWindowsManager.PopupDescription popupDescription = new UiWindowsManager.PopupDescription(
                                                        warText,
                                                        description,
                                                        null,
                                                        () => { ScrollToRunningWar(riotWar); },
                                                        false,
                                                        true, null, 
                                                        UiPopupSetupManager.PopupType.rebelOther, 
                                                        null, focusText);

            PopupNotification notification = new PopupNotification(popupDescription, GameNotificationCategory.POPUPS);

            GlobalManager.Instance.notificationCenter.PushNotification(notification);
        }

        SoundsManager soundPlayer = GlobalManager.Instance.SoundManager;
        if (soundPlayer != null)
        {
            soundPlayer.PlaySound(soundPlayer.RebelBeginSound);
        }
    }

    /// <summary>
    /// Does nothing when the war, its attacker leader or that leader's capital is missing, or when
    /// there is no camera.
    /// </summary>
    private void ScrollToRunningWar(War war)
    {
        if (war != null && war.AttackersLider != null && war.AttackersLider.CapialProvince != null)
        {
            CameraController camera = GlobalManager.Instance.camSelector;
            if (camera != null)
            {
                camera.SetTarget(war.AttackersLider.CapialProvince.Pos);
            }
        }
    }

    /// <summary>
    /// The attacker leader is the country that lost the province, and the defender leader is the
    /// riot player, as set up in CreateRiot.
    /// </summary>
    public void TriggerWin(War rebelWar)
    {
        GlobalPlayer rebelLeader = rebelWar.AttackersLider;
        GlobalPlayer riotPlayer = rebelWar.DefendersLider;

        // Set before WarEnd, while both leaders can still be read from the war.
        SetRiotOnCooldown(rebelWar);

        if (rebelWar.IsPlayerWar)
        {
            UnityUiRoot.Instance.RunningTheatreWindow.HideWindow();
            
            //Notify achievement manager
            if (AchievementsManager.Instance != null)
            {
                AchievementsManager.Instance.CheckAchievement(AchievementsManager.Instance.WinWithRiot);
            }
        }

        rebelWar.WarEnd(true, true);

        WorldEvent evt = null;
        // Trigger custom event
        if (riotPlayer.Provinces.Count > 0 && riotPlayer.Provinces[0].Owner != rebelLeader)
        {
            evt = GetEvent(WhatAfterWinEvent);
            evt.eventPlayer = riotPlayer.Provinces[0].Owner;
            evt.SelectedTargets.Add(new EffectTarget(rebelLeader));
        }
        else
        {
            evt = GetEvent(WhatAfterWinEventBlockLeader);
            evt.eventPlayer = rebelLeader;
        }


        if (rebelWar.IsPlayerWar)
        {
            // Pass event to player
            GlobalManager.Instance.events.ShowEventWindow(evt, rebelLeader);

        }
        else
        {

            // AI countries pick the first option at once; GetEvent always adds exactly one option.
            if (evt.options.Count > 0)
            {
                // Ai should take the 1st option
                GlobalManager.Instance.events.SelectEventOption(evt, evt.options[0], rebelLeader, false);
            }

        }
    }

    /// <summary>
    /// Unlike TriggerWin, it first splits the riot player's non-core or foreign-culture provinces
    /// into new countries, before the war ends.
    /// </summary>
    public void TriggerLose(War rebelWar)
    {
        GlobalPlayer rebelLeader = rebelWar.AttackersLider;
        GlobalPlayer riotPlayer = rebelWar.DefendersLider;

        SetRiotOnCooldown(rebelWar);
        CreateNewCountries(riotPlayer);

        if (rebelWar.IsPlayerWar)
        {
            UnityUiRoot.Instance.RunningTheatreWindow.HideWindow();
        }

        rebelWar.WarEnd(true, true);

        WorldEvent evt = null;
        // Trigger custom event
        if (riotPlayer.Provinces.Count > 0 && riotPlayer.Provinces[0].Owner != rebelLeader)
        {
            evt = GetEvent(WhatAfterLoseEvent);
            evt.eventPlayer = riotPlayer.Provinces[0].Owner;
            evt.SelectedTargets.Add(new EffectTarget(rebelLeader));            
        }
        else
        {
            evt = GetEvent(WhatAfterLoseEventBlockLeader);
            evt.eventPlayer = rebelLeader;
        }

        // Repeats the condition above, so the first case ends with targets [leader, province
        // owner] and the second with [leader] only.
        if (riotPlayer.Provinces.Count > 0 && riotPlayer.Provinces[0].Owner != rebelLeader)
        {
            evt.SelectedTargets.Add(new EffectTarget(riotPlayer.Provinces[0].Owner));
        }
        else
        {
            evt.SelectedTargets.Add(new EffectTarget(rebelLeader));
        }
        if (rebelWar.IsPlayerWar)
        {
            // Pass event to player
            GlobalManager.Instance.events.ShowEventWindow(evt, rebelLeader);
        }
        else
        {

            if (evt.options.Count > 0)
            {
                // Ai should take the 1st option
                GlobalManager.Instance.events.SelectEventOption(evt, evt.options[0], rebelLeader, false);
            }

        }
    }

    /// <summary>
    /// Returns null for every program type.
    /// </summary>
    public Program GetProgram(Program.ProgramType programType)
    {
        return null;
    }

    /// <summary>
    /// Cools down whichever side is not temporary: if the attacker is temporary the defender gets
    /// it, otherwise the attacker does.
    /// </summary>
    public void SetRiotOnCooldown(War riotWar)
    {
        GlobalPlayer rebelLeader = riotWar.AttackersLider;
        GlobalPlayer riotPlayer = riotWar.DefendersLider;

        GlobalPlayer riotLeader;
        if (rebelLeader.IsTemporaryPlayer)
        {
            riotLeader = riotPlayer;
        }
        else
        {
            riotLeader = rebelLeader;
        }
        riotLeader.SetRiotCooldown(cooldownAfterRiots);
    }

    /// <summary>
    /// Unlike the other two outcomes, the event always goes to the local player and is always shown
    /// in a window, whatever the war's owner.
    /// </summary>
    public void TriggerWinAsSupportedRiot(War rebelWar)
    {
        LanguageManager language = LanguageManager.Instance;
        WorldEvent riotSupportEvent = GetEvent(WhatAfterWinAsSupportedRiot);
        GlobalPlayer rebelLeader = rebelWar.AttackersLider;
        GlobalPlayer riotPlayer = rebelWar.DefendersLider;
        // New countries are split off only when the defender really is a riot player.
        if (riotPlayer != null && riotPlayer.IsRiotPlayer)
        {
            CreateNewCountries(riotPlayer);
        }

        //Modify effects limits and add to the player reward
        if (riotSupportEvent.options.Count > 0)
        {
            // Scales the effects of the single option for the leader before the event is shown.
            whatAfterWinAsSupportedRiotModifiers.ModifyEffectValues(rebelLeader, riotSupportEvent.options[0]);
        }

        string countryName = rebelLeader.Country.interialName;
        //Fix any {0} with country name
        riotSupportEvent.interialText = string.Format(riotSupportEvent.interialText, countryName);
        riotSupportEvent.interialName = string.Format(riotSupportEvent.interialName, countryName);


        riotSupportEvent.eventPlayer = GlobalManager.Instance.Player;

        GlobalManager.Instance.events.ShowEventWindow(riotSupportEvent, rebelWar.AttackersLider);

        //Notify achievement manager
        if (AchievementsManager.Instance != null)
        {
            AchievementsManager.Instance.CheckAchievement(AchievementsManager.Instance.WinAsRiot);
        }
        AnalyticsFields.WinAsSupportedRiot();
    }

    /// <summary>
    /// Builds a fresh event on each call; the effect list is a new list, so adding or removing
    /// effects on one event does not change the settings.
    /// </summary>
    private WorldEvent GetEvent(CustomEventSettings settings)
    {
        LanguageManager language = LanguageManager.Instance;
        WorldEvent evt = new WorldEvent
        {
            interialName = settings.TitleKey,
            interialText = settings.TextKey,
            eventSprite = settings.IconSprite,
            graphic = settings.Image,
            SelectedTargets = new List<EffectTarget>()
        };
        WorldEventOption riotOption = new WorldEventOption();
        riotOption.interialText = settings.ButtonKey;
        riotOption.effects = new List<EffectValue>(settings.EffectsList);
        riotOption.durationTime = settings.Duration;
        evt.AddOption(riotOption);

        return evt;
    }

    /// <summary>
    /// Runs only once, while the list is null; rebelUnitsAmount must be at least as long as
    /// unitsForRebels or the indexing throws.
    /// </summary>
    private void CreateUnitsList()
    {
        if (UnitsAvailableForRebels == null)
        {
            UnitsAvailableForRebels = new List<IntValue>();
            for (int i = 0; i < unitsForRebels.Count; i++)
            {
                string unitId    = unitsForRebels[i];
                int    unitAmount = rebelUnitsAmount[i];

                IntValue result = new IntValue(unitId, unitAmount);
                UnitsAvailableForRebels.Add(result);
            }
        }
    }

    /// <summary>
    /// Capitals are always kept, and so are provinces that are both in the owner's core and of the
    /// owner's culture; every other province becomes a new country.
    /// </summary>
    private void CreateNewCountries(GlobalPlayer provinceContainer)
    {
        CountriesProvider countriesController = GlobalManager.Instance.Countries;
        foreach (var prov in provinceContainer.Provinces)
        {

            PlayerProvince container = prov.Prov.ProvinceContainer;
            if (container.IsCapitalProvince)
            {
                continue;
            }

            GlobalPlayer owner = container.Owner;
            Country ownerCountry = owner.Country;
            bool isInCore = ownerCountry.ProvinceInCountryCore(container.Prov.id);
            bool isOwnerCulture = ownerCountry.CultureInCountry(container.Prov.CurrentCulture.id);

            if (isInCore && isOwnerCulture)
            {
                continue;
            }

            countriesController.CreateNewCountry(container, container.Owner, container.Owner, NewCountrySettings, false, false, true, true);
        }

    }

    /// <summary>
    /// Walks the provinces in list order and stops at the first riot, so earlier provinces get the
    /// first roll.
    /// </summary>
    private void HandleRiotGeneration(GlobalPlayer player)
    {
        if (player.RiotPlayer == null)
        {
            foreach (var playerProv in player.Provinces)
            {
                if (HandleMadProvince(player, playerProv))
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when a riot was created, which ends the loop in HandleRiotGeneration.
    /// </summary>
    private bool HandleMadProvince(GlobalPlayer player, PlayerProvince playerProvince)
    {
        float unhappyLevel = playerProvince.CurrentUnhappy;
        if (unhappyLevel >= unhappyLevelToTryRiot)
        {
            float seed = UnityEngine.Random.Range(0.0f, 1.0f);
            if (seed <= unhappyLevel * modifierForRandomization)
            {
                CreateRiot(player, playerProvince, unhappyLevel);
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// rebel is the new riot player and attacker is the country it broke away from, whose average
    /// unhappiness and power limit set the army size.
    /// </summary>
    private void AddRebelsArmy(GlobalPlayer rebel, GlobalPlayer attacker)
    {
        RiotManager riotSettings = GlobalManager.Instance.riot;
        WorldDataProvider dataProvider = GlobalManager.Instance.WorldData;

        //Get units to add
        List<string> rebelsUnitsIds = riotSettings.unitsForRebels;
        List<int> rebelsUnitsPercentage = riotSettings.rebelUnitsAmount;

        // Lets the rebel army go over its power limit; this is set even when the check below
        // returns early.
        rebel.Army.ArmyPower.SetIgnoreLimits(true);

        Dictionary<MilitaryUnit, int> totalRebels = new Dictionary<MilitaryUnit, int>();
        Dictionary<MilitaryUnit, float> unitsPercentage = new Dictionary<MilitaryUnit, float>();
        Dictionary<MilitaryUnit, int> unitsToAdd = new Dictionary<MilitaryUnit, int>();

        // The product is zero when either list is empty, so this rejects empty lists as well as
        // lists of different lengths.
        if (rebelsUnitsIds.Count * rebelsUnitsPercentage.Count == 0 || rebelsUnitsIds.Count != rebelsUnitsPercentage.Count)
        {
            Debug.LogWarning("Rebel units IDs and rebel units percentage are not set properly");
            return;
        }

        int powerSum = 0;
        // The sum includes ids with no matching unit, so the shares of the units that are found
        // add up to less than 1. A repeated unit makes Dictionary.Add throw.
        for (int i = 0; i < rebelsUnitsIds.Count; i++)
        {
            MilitaryUnit unit = dataProvider.GetUnit(rebelsUnitsIds[i]);
            int power = rebelsUnitsPercentage[i];
            powerSum += power;
            if (unit != null)
            {
                totalRebels.Add(unit, power);
            }
        }

        foreach (var toAdd in totalRebels)
        {
            // With weights 30 and 70 the shares are 0.3 and 0.7.
            float percentOfThis = (float)toAdd.Value / (float)powerSum;
            unitsPercentage.Add(toAdd.Key, percentOfThis);
        }

       

        // Refreshed before the province values are averaged.
        attacker.TotalUnhappy.UpdateUnhappy();
        float averageRebelsUnhappy = 0;
        foreach (var prov in attacker.Provinces)
        {
            averageRebelsUnhappy += prov.CurrentUnhappy;
        }
        averageRebelsUnhappy /= (float)attacker.Provinces.Count;
        float totalUnitsPercentage = riotSettings.unhappyToRiotersRatio.Evaluate(Mathf.Clamp01(averageRebelsUnhappy));
        int rebelsPower = attacker.Army.ArmyPower.TotalPowerLimitWithoutDemilitaryzation;

        foreach (var toAdd in unitsPercentage.Keys)
        {
            // Rounded up, so any unit with a weight above zero gets at least one. For example,
            // power 200, share 0.3 and curve 0.5 give ceil(30) = 30 units.
            int amountOfAdding = Mathf.CeilToInt(rebelsPower * unitsPercentage[toAdd] * totalUnitsPercentage );

            if (unitsToAdd.ContainsKey(toAdd))
            {
                unitsToAdd[toAdd] += amountOfAdding;
            }
            else
            {
                unitsToAdd.Add(toAdd, amountOfAdding);
            }           
        }

        foreach (var toAdd in unitsToAdd.Keys)
        {
            rebel.Army.AddUnit(toAdd, unitsToAdd[toAdd]);
        }
    }
}
