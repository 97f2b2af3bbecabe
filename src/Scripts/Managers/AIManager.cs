/*
 * Turns designer-built AI behaviour objects into per-country AIPlayer controllers and keeps the
 * editor data those objects come from. Each behaviour object holds a list of normal handlers, a
 * list of war handlers and the country names it applies to. InitializeAI gives every non-player
 * country the first behaviour object that lists it, can fall back to a default object for unlisted
 * countries, then attaches each player-AI object to the human player's country. Every controller
 * goes through SetAIBehaviour, which copies handlers into it and registers it in aiPlayers. Editor
 * methods create, copy and migrate behaviour objects and parent them under this manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AIManager : MonoBehaviour {
    /// <summary>
    /// AddNewAI's switch maps NEUTRAL to AINeutral; any other value creates no controller.
    /// </summary>
    public enum AIType
    {
        NEUTRAL
    }

    [SerializeField]
    private AIBehaviourObject emptyAIPrefab;
    [SerializeField]
    private GameObject emptyPrefab;
    [SerializeField]
    private Scenario scenario;

    /// <summary>
    /// Every controller made by AddNewAI or SetAIBehaviour is appended here; RemoveAI takes it out
    /// again.
    /// </summary>
    [HideInInspector]
    public List<AIPlayer> aiPlayers = new List<AIPlayer>();
    /// <summary>
    /// Old-system data; CopyOldSystemToNewSystem reads it and builds AIBehaviourObject clones from
    /// it.
    /// </summary>
    [HideInInspector]
    public List<AIBehaviour> aiSettings = new List<AIBehaviour>();
    /// <summary>
    /// Order matters: InitializeAI gives a country to the first object that lists it.
    /// defaultAIIndex also indexes into this list.
    /// </summary>
    [SerializeField]
    private List<AIBehaviourObject> aiSettingsObjects = new List<AIBehaviourObject>();
    /// <summary>
    /// Each entry becomes a separate controller for the player's own country.
    /// </summary>
    [SerializeField]
    private List<AIBehaviourObject> playerAi = new List<AIBehaviourObject>();

    [HideInInspector]
    public AIBehaviour riotAIBehaviour = new AIBehaviour("Riot AI");
    [HideInInspector]
    public AIBehaviour terrorismAIBehaviour = new AIBehaviour("Terrorists AI");
    [HideInInspector]
    public bool isAIEditorVisible = true;

    [HideInInspector]
    public AIPlayer riotAI;
    [HideInInspector]
    public AIPlayer terroristsAI;

    [HideInInspector]
    public AIBehaviourObject riotAIBehaviourObject;
    [HideInInspector]
    public AIBehaviourObject terrorismAIBehaviourObject;

    [HideInInspector]
    public string defaultAIname;
    /// <summary>
    /// Bounds-checked against AiSettingsObjects.Count before use; InitializeAI only reads it when
    /// useDefaultAI is true.
    /// </summary>
    [HideInInspector]
    public int defaultAIIndex;
    [HideInInspector]
    public bool useDefaultAI;

    public List<AIBehaviourObject> PlayerAi
    {
        get
        {
            return playerAi;
        }

        set
        {
            playerAi = value;
        }
    }

    public List<AIBehaviourObject> AiSettingsObjects
    {
        get
        {
            return aiSettingsObjects;
        }

        private set
        {
            aiSettingsObjects = value;
        }
    }

    public bool IsPlayerAiVisible { get; set; }

    public AIBehaviourObject EmptyAIPrefab
    {
        get
        {
            return emptyAIPrefab;
        }
    }

    public GameObject EmptyPrefab
    {
        get
        {
            return emptyPrefab;
        }
    }

    public Scenario CurrScenario
    {
        get
        {
            return scenario;
        }

        set
        {
            scenario = value;
        }
    }

    /// <summary>
    /// Reads through CurrScenario, so a scenario must be assigned first.
    /// </summary>
    public GameData GameData
    {
        get { return CurrScenario.gameData; }
    }

    public void AddNewAI(GlobalPlayer player, AIManager.AIType aiType)
    {
        AIPlayer aiPlayer = null;
        switch (aiType)
        {
            case AIType.NEUTRAL:
                aiPlayer = new AINeutral(player);
                break;
            default:
                break;
        }
        if (aiPlayer != null)
        {
            // Overwrites player.AIController; the new controller is activated at once and
            // registered.
            player.AIController = aiPlayer;
            aiPlayer.AddToUpdate();
            aiPlayers.Add(aiPlayer);
        }
    }

    /// <summary>
    /// Country ids come from GlobalManager's scenario, while default projects come from
    /// currentScenario. Example: with countries A, B and C, player A, object X listing B and C and
    /// object Y listing C, X gets both B and C, and Y skips C because it was already removed.
    /// </summary>
    public void InitializeAI(Scenario currentScenario, CountriesProvider countriesProvider, bool isGameLoad)
    {
        GlobalPlayer playerPlayer = GlobalManager.Instance.Player;
        string playerCountryId = playerPlayer.Country.id;
        List<string> countryIds = new List<string>();
        foreach (Country country in GlobalManager.Instance.Scenario.countries)
        {
            if (country.id != playerCountryId)
            {
                countryIds.Add(country.id);
            }
        }

        List<string> projectIdsToImplement = currentScenario.defaultProjects;
        List<string> aiNamesForDefaultProjects = currentScenario.AiNamesForDefaultProjects;
        foreach (AIBehaviourObject aiSetting in AiSettingsObjects)
        {
            // Default projects run only on a new game, never on a load, and only for objects whose
            // name is in AiNamesForDefaultProjects.
            bool implementDefaultProjects = !isGameLoad && aiNamesForDefaultProjects.Contains(aiSetting.name);
            foreach (var countryName in aiSetting.countryNames)
            {
                if (countryIds.Contains(countryName))
                {
                    if (implementDefaultProjects)
                    {
                        var countryPlayer = countriesProvider.GetPlayerFromCountryId(countryName);
                        if (countryPlayer != null)
                        {
                            countryPlayer.ImplementProjectsOnStart(projectIdsToImplement);
                        }
                    }

                    // The player's id was never added to countryIds, so activateAi is always true
                    // here.
                    SetAIBehaviour(countryName, aiSetting, countryName != playerCountryId);
                    // Removing the id stops later objects from claiming it, and what stays in the
                    // list feeds the default pass below.
                    countryIds.Remove(countryName);
                }
            }
        }

        //set the left countries as default ai if any
        if (useDefaultAI && defaultAIIndex < AiSettingsObjects.Count)
        {
            // Countries listed by no object get the default object. If useDefaultAI is false, they
            // get no controller at all.
            var defaultAIBehaviour = AiSettingsObjects[defaultAIIndex];

            if (defaultAIBehaviour != null)
            {
                foreach (var countryName in countryIds)
                {
                    SetAIBehaviour(countryName, defaultAIBehaviour, countryName != playerCountryId);
                }
            }
        }

        //set player AI
        LanguageManager translator = LanguageManager.Instance;
        foreach (AIBehaviourObject settings in PlayerAi)
        {
            // activateAi is false, so these controllers are registered but not added to update.
            // The player is passed in explicitly.
            var playerAI = SetAIBehaviour(playerCountryId, settings, false, playerPlayer);
            if (playerAI != null)
            {
                if (!string.IsNullOrEmpty(settings.TooltipKey))
                {
                    // The display name is set only when a tooltip key exists; the icon is always
                    // assigned.
                    playerAI.AiSettingName = translator.GetValue(settings.TooltipKey);
                }
                playerAI.AiSettingIcon = settings.IconSprite;
            }
        }

        // Runs after every player-AI controller has been created.
        playerPlayer.LoadAiComponents();
    }

    public void CreateCopy(AIBehaviourObject source)
    {
        // Instantiate clones the whole GameObject with its children. The copy is appended last, so
        // it has the lowest priority in InitializeAI's matching.
        AIBehaviourObject pasting = Instantiate(source);
        pasting.name = string.Format("{0} (copy)", source.name);
        pasting.transform.parent = transform;
        AiSettingsObjects.Add(pasting);
    }

    public void CreateNewAiBehaviourObject(string name)
    {
        CreateNewAiBehaviourObject(name, AiSettingsObjects);
    }

    /// <summary>
    /// aiList may be AiSettingsObjects or PlayerAi; the new object starts as a clone of
    /// EmptyAIPrefab.
    /// </summary>
    public void CreateNewAiBehaviourObject(string name, List<AIBehaviourObject> aiList)
    {
        AIBehaviourObject newObject = Instantiate(EmptyAIPrefab);
        newObject.name = name;
        newObject.transform.parent = transform;
        aiList.Add(newObject);
    }

    public AIBehaviourObject GetDefaultBehaviour()
    {
        // Returns null when the index is past the end of the list.
        if (defaultAIIndex < aiSettingsObjects.Count)
        {
            return aiSettingsObjects[defaultAIIndex];
        }
        return null;

    }

    public AIPlayer SetAIBehaviour(string countryName, AIBehaviourObject aiBehaviour, bool activateAi, GlobalPlayer givenPlayer = null)
    {
        return SetAIBehaviour(countryName, aiBehaviour.normalBehaviour, aiBehaviour.warBehaviour, activateAi, givenPlayer);
    }

    public AIPlayer SetAIBehaviour(string countryName, List<ActionHandler> normalBehaviour, List<ActionHandler> warBehaviour, bool activateAi, GlobalPlayer givenPlayer = null)
    {
        GameObject instance = (GameObject)Instantiate(EmptyPrefab);
        AIPlayer AIController = instance.gameObject.AddComponent<AIPlayer>();
        AIController.name = countryName;
        AIController.CountryName = countryName;

        AIController.InitializeAI(givenPlayer);

        // Returns null when InitializeAI found no player. InitializeAI checks for this only for
        // the player-AI entries.
        if (AIController.Player == null)
        {
            return null;
        }

        //lists must be initialized after initialization, because behaviours copies relay on player already set
        AIController.normalActionHandlers = new List<ActionHandler>();
        AIController.warActionHandlers = new List<ActionHandler>();

        SetBehaviour(AIController, AIController.normalActionHandlers, normalBehaviour);
        SetBehaviour(AIController, AIController.warActionHandlers, warBehaviour);

        // Only activated controllers join the update, but all of them are recorded in aiPlayers.
        if (activateAi)
        {
            AIController.AddToUpdate();
        }

        aiPlayers.Add(AIController);

        return AIController;
    }

    //Method is used to copy behaviours from old aiSystem to the new system
    public void CopyOldSystemToNewSystem()
    {
        // Destroys all existing new-system objects first, so running this again replaces them
        // instead of adding duplicates. DestroyImmediate removes them at once rather than at the
        // end of the frame.
        ClearNewSystemList();

        if (terrorismAIBehaviourObject != null)
        {
            DestroyImmediate(terrorismAIBehaviourObject.gameObject);
        }
        terrorismAIBehaviourObject = CloneFromAiBehaviour(terrorismAIBehaviour);

        if (riotAIBehaviourObject != null)
        {
            DestroyImmediate(riotAIBehaviourObject.gameObject);
        }
        riotAIBehaviourObject = CloneFromAiBehaviour(riotAIBehaviour);

        foreach (var aebI in aiSettings)
        {
            AIBehaviourObject prefabObject = CloneFromAiBehaviour(aebI);
            AiSettingsObjects.Add(prefabObject);
        }
    }

    private AIBehaviourObject CloneFromAiBehaviour(AIBehaviour currentBehaviour)
    {
        AIBehaviourObject instance = Instantiate(EmptyAIPrefab);
        instance.transform.parent = transform;
        instance.name = currentBehaviour.name;

        // This bare AIPlayer is the owner for the handler copies, which are parented under its
        // GameObject.
        AIPlayer emptyPlayer = instance.gameObject.AddComponent<AIPlayer>();

        CopyHandlersToNewSystem(instance.warBehaviour, currentBehaviour.warBehaviour, emptyPlayer);
        CopyHandlersToNewSystem(instance.normalBehaviour, currentBehaviour.normalBehaviour, emptyPlayer);

        instance.countryNames.AddRange(currentBehaviour.countryNames);

        return instance;
    }

    private void CopyHandlersToNewSystem(List<ActionHandler> destinationList, List<ActionHandler> sourceList, AIPlayer emptyPlayer)
    {
        foreach (ActionHandler handler in sourceList)
        {
            //lists in game are initialized later, so we cannot use it
            ActionHandler copyHandler = handler.GetCopyFor(emptyPlayer);
            // The copy's GameObject takes the source handler's HandlerName.
            copyHandler.gameObject.name = handler.HandlerName;
            destinationList.Add(copyHandler);
            copyHandler.gameObject.transform.parent = emptyPlayer.gameObject.transform;
        }
    }

    private void ClearNewSystemList()
    {
        //clear new system list
        for (int i = AiSettingsObjects.Count - 1; i >= 0; i--)
        {
            AIBehaviourObject settingsObject = AiSettingsObjects[i];
            if (settingsObject != null)
            {
                DestroyImmediate(settingsObject.gameObject);
            }
            AiSettingsObjects.RemoveAt(i);
        }
    }

    private void SetBehaviour(AIPlayer aiPlayer, List<ActionHandler> destination, List<ActionHandler> source)
    {
        foreach (ActionHandler handler in source)
        {
            // Null handlers in the source list are skipped.
            if (handler != null)
            {
                ActionHandler copyHandler = handler.GetCopyFor(aiPlayer);

                // A handler of type T copied for country C is named "T (C)".
                copyHandler.name = string.Format("{0} ({1})", copyHandler.HandlerType.ToString(), aiPlayer.CountryName);
                copyHandler.gameObject.transform.parent = aiPlayer.gameObject.transform;

                destination.Add(copyHandler);
            }
        }
    }

    public void RemoveAI(AIPlayer aiPlayer)
    {
        // Does nothing when the controller or its player is null. Otherwise it clears the player's
        // reference, leaves the update, drops out of aiPlayers and destroys only the AIPlayer
        // component.
        if (aiPlayer != null && aiPlayer.Player != null)
        {
            aiPlayer.Player.AIController = null;
            aiPlayer.RemoveFromUpdate();
            aiPlayers.Remove(aiPlayer);
            Destroy(aiPlayer);
        }
    }
}
