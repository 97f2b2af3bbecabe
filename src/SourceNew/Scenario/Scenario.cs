/*
 * Unity component that holds one scenario's settings. These cover its countries and blocks, start
 * date, starting resources, default armies, default projects, historic relations, end-game rules
 * and references to manager prefabs. OnStart reloads the projects asset, loads its categories, and
 * localizes the scenario name, blocks, extra country lists and end-game settings. The list of
 * selectable countries can cycle through several alternative sets, using an index that is reset,
 * advanced with wrap-around and read back by the getters near the end.
 */
using Realpolitiks.Separatism;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scenario : MonoBehaviour {

    public bool isTutorial = false;
    public bool isFakeSceneario = false;

    public GameData gameData;

    public ParameterProvider parameterProvider;

    [SerializeField]
    private CustomProvinceSettings customProvinceSettings;
    public CustomProvinceSettings CustomProvinceSettings
    {
        get => customProvinceSettings;
    }

    /// <summary>
    /// If disable ai resolution will not be proceed
    /// </summary>
    [SerializeField]
    private bool disableAiResolutions;
    /// <summary>
    /// If disable ai resolution will not be proceed
    /// </summary>
    public bool DisableAiResolutions
    {
        get => disableAiResolutions;
    }

    [SerializeField]
    private bool countriesCanBeSelectedOnlyFromSugestList;
    public bool CountriesCanBeSelectedOnlyFromSugestList
    {
        get => countriesCanBeSelectedOnlyFromSugestList;
    }


    public string id;

    public string scenarioName;
    public string scenarioNameKey;

    public Sprite scenarioGraphic;


    /// <summary>
    /// Represent northern border level above which world is black
    /// If this set to lover or equal then 0 there will be no black borders
    /// </summary>
    public int northBorderLimit;

    /// <summary>
    /// Hidden from the Inspector. GetCountry and GetCountriesStrings search this list, so it must
    /// be non-null before they are called.
    /// </summary>
    [HideInInspector]
    public List<Country> countries;

    [HideInInspector]
    public List<StartingBlock> startingBlocks;

    /// <summary>
    /// Base list of selectable country ids. It is used when no additional sets exist or the current
    /// index is out of range.
    /// </summary>
    [SerializeField]
    private List<string> choosenCountries;
    public List<string> ChoosenCountries
    {
        get => choosenCountries;
    }

    [SerializeField]
    private EndGameSettings gameEndSettings = new EndGameSettings();
    public EndGameSettings GameEndSettings
    {
        get => gameEndSettings;
    }


    /// <summary>
    /// An alternative list of selectable countries with its own title key. NameText holds text only
    /// after Localize has run, which OnStart does.
    /// </summary>
    [Serializable]
    public class AdditionalCountriesToChoose
    {
        public string id;
        public string nameKey;

        public string NameText { get; set; }

        public bool selectFirstSpecialScenario;

        public List<string> choosenCountries;

        public void Localize()
        {
            NameText = LanguageManager.Instance.GetValue(nameKey);
        }
    }

    /// <summary>
    /// Index into additionalChoosenCountries for the current set. It starts at 0,
    /// ResetCountriesList sets it back to 0, and NextCountriesList advances it with wrap-around.
    /// </summary>
    private int currChoosenCountresSet;

    [SerializeField]
    private List<AdditionalCountriesToChoose> additionalChoosenCountries = new List<AdditionalCountriesToChoose>();

    /// <summary>
    /// True only with two or more sets. With exactly one set, GetCurrAdditionalCountriesSettings
    /// returns null while GetCurrentCountriesList still returns that set's list.
    /// </summary>
    public bool HaveAdditionalCountries
    {
        get => additionalChoosenCountries.Count > 1;
    }

    public int startYear = 2000;
    public int startMonth = 1;
    public int startDay = 1;

    [SerializeField]
    private AnimationCurve scoreTimelineMultiplier = new AnimationCurve();
    public AnimationCurve ScoreTimelineMultiplier
    {
        get => scoreTimelineMultiplier;
    }

    [HideInInspector]
    public int startingMoney = 100;



    /// <summary>
    /// Default relation between countries
    /// </summary>
    [HideInInspector]
    public float defaultHistoricFriendRelation = 10.0f;
    [HideInInspector]
    public float defaultHistoricEnemyRelation = -10.0f;



    [HideInInspector]
    public List<Country.SelectedUnit> defaultArmy = new List<Country.SelectedUnit>();
    [HideInInspector]
    public List<string> countriesForDefaultArmy = new List<string>();



    [HideInInspector]
    public List<string> countriesForDefaultProjects = new List<string>();

    /// <summary>
    /// Pairs two country ids with a relation type, plus a custom value that overrideRelation
    /// switches on.
    /// </summary>
    [Serializable]
    public class HistoricRelation
    {
        public string firstCountry;
        public string secondCountry;
        public HistoricRelationType relationType;
        public bool overrideRelation;
        public float cutomRelation;
    }

    public enum HistoricRelationType
    {
        Enemy,
        Friend
    }

    [HideInInspector]
    public List<HistoricRelation> countriesForHistoricalRelation = new List<HistoricRelation>();

    /// <summary>
    /// Plain auto-properties, which Unity does not serialize, so these start as false each time the
    /// object is loaded.
    /// </summary>
    public bool EditorShowDefaultUnits { get; set; }
    public bool EditorShowDefaultProjects { get; set; }

    public bool EditorShowHistoricRelations { get; set; }

    [HideInInspector]
    public List<string> defaultProjects = new List<string>();

    [SerializeField]
    private List<string> aiNamesForDefaultProjects = new List<string>();
    public List<string> AiNamesForDefaultProjects
    {
        get => aiNamesForDefaultProjects;
    }

    public ProjectsDataBase projectsAsset;

    [HideInInspector]
    public int selectTab;

    [HideInInspector]
    public int startingActionPoints;

    [HideInInspector]
    public int startingWarheads;

    /// <summary>
    /// Manager prefabs referenced by the scenario and exposed through getter-only properties.
    /// </summary>
    [SerializeField]
    private GameObject aiManager;
    public GameObject AiManager
    {
        get => aiManager;
    }


    [SerializeField]
    private GameObject programProjectManger;
    public GameObject ProgramProjectManger
    {
        get => programProjectManger;
    }

    [SerializeField]
    private GameObject eventManager;
    public GameObject EventManager
    {
        get => eventManager;
    }

    [SerializeField]
    private GameObject relationManager;
    public GameObject RelationManager
    {
        get => relationManager;
    }

    [SerializeField]
    private GameObject blockManager;
    public GameObject BlockManager
    {
        get => blockManager;
    }

    [SerializeField]
    private GameObject worldEconomy;
    public GameObject WorldEconomy
    {
        get => worldEconomy;
    }

    [SerializeField]
    private GameObject votingRules;
    public GameObject VotingRules
    {
        get => votingRules;
    }

    [SerializeField]
    private GameObject warManager;
    public GameObject WarManager
    {
        get => warManager;
    }

    [SerializeField]
    private GameObject riotManager;
    public GameObject RiotManager
    {
        get => riotManager;
    }

    [SerializeField]
    private List<GameObject> terrorismManager;
    public List<GameObject> TerrorismManager
    {
        get => terrorismManager;
    }

    [SerializeField]
    private GameObject taskManager;
    public GameObject TaskManager
    {
        get => taskManager;
    }

    [SerializeField]
    private GameObject stockExchange;
    public GameObject StockExchange
    {
        get => stockExchange;
    }

    [SerializeField]
    private GameObject warheadsManager;
    public GameObject WarheadsManager
    {
        get => warheadsManager;
    }

    [SerializeField]
    private GameObject environmentManagerPrefab;
    public GameObject EnvironmentManagerPrefab
    {
        get => environmentManagerPrefab;
    }

    [SerializeField]
    private Realpolitiks.Separatism.SeparatismManager separatism;
    public Realpolitiks.Separatism.SeparatismManager Separatism
    {
        get => separatism;
    }

    [SerializeField]
    public GameObject globalFundingManagerPrefab;
    public GameObject GlobalFundingManagerPrefab
    {
        get => globalFundingManagerPrefab;
    }

    [SerializeField]
    public GameObject scoreRankingManagerPrefab;
    public GameObject ScoreRankingManagerPrefab
    {
        get => scoreRankingManagerPrefab;
    }

    [SerializeField]
    public GameObject buildingsManagerPrefab;
    public GameObject BuildingsManagerPrefab
    {
        get => buildingsManagerPrefab;
    }

    /// <summary>
    /// Effects that RunStartEffects applies to the player.
    /// </summary>
    [HideInInspector]
    public List<EffectValue> effectsRuningOfStart = new List<EffectValue>();
    public List<EffectValue> EffectsRuningOfStart
    {
        get => effectsRuningOfStart;
    }

    /// <summary>
    /// Unloads and reloads the projects asset so the categories come from a fresh load. The loop
    /// then needs NationalProjects to be non-null after LoadAsset. Category i is loaded with 2000 +
    /// i * 500, so categories 0, 1 and 2 receive 2000, 2500 and 3000.
    /// </summary>
    public void OnStart()
    {
        if(projectsAsset != null)
        {
            projectsAsset.ClearAsset();
            projectsAsset.LoadAsset();

            for (int i = 0; i < projectsAsset.NationalProjects.ProjetCategories.Count; i++)
            {
                projectsAsset.NationalProjects.ProjetCategories[i].Load(2000 + i * 500, projectsAsset.NationalProjects.DefinitionSetup);
            }

            GlobalManager.Instance.programs.BaseImplementationSlots = projectsAsset.NationalProjects.ProjectImplementationSlots;
          
        }
        else
        {
            Debug.LogWarning("Project manger prefab dont attach to scenario");
        }

        // An empty lookup result falls back to a single space, the same rule
        // Province.LoadLocalization uses.
        LanguageManager lang = LanguageManager.Instance;
        string s = lang.GetValue(scenarioNameKey);


        if (s != string.Empty)
        {
            this.scenarioName = s;
        }
        else
        {
            this.scenarioName = " ";
        }

        // startingBlocks must be non-null here; each block and each extra country set localizes
        // its own title.
        foreach(StartingBlock blo in startingBlocks)
        {
            blo.Localize();
        }
        
        foreach(AdditionalCountriesToChoose extraList in additionalChoosenCountries)
        {
            extraList.Localize();
        }

        GameEndSettings.LoadLocalization();
    }

    /// <summary>
    /// For each start effect, AppyCreate runs before ApplyStart, both against the player, with
    /// every optional argument left null or zero.
    /// </summary>
    public void RunStartEffects()
    {
        foreach(EffectValue eff in EffectsRuningOfStart)
        {
            eff.AppyCreate(GlobalManager.Instance.Player, null, 0, null, null, null, null, null, null, null, string.Empty, 0);
            eff.ApplyStart(GlobalManager.Instance.Player, null, null, true);
        }
    }

    


    /// <summary>
    /// Reused buffer, resized only when the country count changes. Each call refills and returns
    /// the same array, so a result kept from an earlier call is overwritten. With 3 countries, the
    /// array grows from 1 to 3 slots and is filled with their ids.
    /// </summary>
    private string[] countriesTxt = new string[1];
    public string[] GetCountriesStrings()
    {
        if (countriesTxt.Length != countries.Count)
        {
            Array.Resize(ref countriesTxt, countries.Count);
        }

        for (int i = 0; i < countries.Count; i++)
        {
            countriesTxt[i] = countries[i].id;
        }

        return countriesTxt;
    }


    [SerializeField]
    private List<FlagToChange> flagsToChange = new List<FlagToChange>();

    /// <summary>
    /// Linear search that returns the sprite of the first entry with a matching id, or null when
    /// none matches.
    /// </summary>
    public Sprite GetFlagToChange(string flagID)
    {
        for (int i = 0; i < flagsToChange.Count; i++)
        {
            if (flagsToChange[i].id == flagID)
            {
                return flagsToChange[i].flagSprite;
            }
        }
        return null;
    }

    [Serializable]
    public class FlagToChange
    {
        public string id;
        public Sprite flagSprite;
    }

    
    /// <summary>
    /// Returns the localized name of the first block with this id. When no block matches, the id
    /// itself is returned.
    /// </summary>
    public string GetStartingBlockName(string blockId)
    {
        for(int i = 0; i<startingBlocks.Count; i++)
        {
            if(startingBlocks[i].id == blockId)
            {
                return startingBlocks[i].BlockNameText;
            }
        }

        return blockId;
    }

    /// <summary>
    /// Matches on OrginalCountryId rather than id, and returns the first hit or null.
    /// </summary>
    public Country GetCountry(string id)
    {
        for(int i = 0; i<countries.Count; i++)
        {
            if(countries[i].OrginalCountryId == id)
            {
                return countries[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Returns null both when fewer than two sets exist and when the stored index is out of range.
    /// </summary>
    public AdditionalCountriesToChoose GetCurrAdditionalCountriesSettings()
    {
        if (HaveAdditionalCountries == false)
        {
            return null;
        }
        if (currChoosenCountresSet >= 0 && currChoosenCountresSet < additionalChoosenCountries.Count)
        {
            return additionalChoosenCountries[currChoosenCountresSet];
        }

        return null;
    }

    public void ResetCountriesList()
    {
        currChoosenCountresSet = 0;
    }

    public List<string> GetCurrentCountriesList()
    {
        return GetCountriesList(currChoosenCountresSet);
    }

    /// <summary>
    /// With no additional sets, or an index outside 0 to Count - 1, the base ChoosenCountries list
    /// is returned instead.
    /// </summary>
    private List<string> GetCountriesList(int idx)
    {
        if (additionalChoosenCountries.Count == 0)
        {
            return ChoosenCountries;
        }
        if(idx >=0 && idx<additionalChoosenCountries.Count)
        {
            return additionalChoosenCountries[idx].choosenCountries;
        }
        return ChoosenCountries;
    }

    /// <summary>
    /// Wraps to 0 after the last set, so with three sets the index goes 0, 1, 2, 0. With no sets it
    /// increments to 1 and is reset to 0 at once.
    /// </summary>
    public void NextCountriesList()
    {

        currChoosenCountresSet++;
        if(currChoosenCountresSet >= additionalChoosenCountries.Count)
        {
            currChoosenCountresSet = 0;
        }
    }

}
