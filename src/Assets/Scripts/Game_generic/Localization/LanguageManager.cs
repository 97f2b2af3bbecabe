#region Usings

using System.Collections.Generic;
using UnityEngine;

#endregion Usings

/// <summary>
/// Manages all language data.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    #region Static properties

    public static LanguageManager Instance
    {
        get
        {
            return LanguageManager.instance; // current instance
        }
        private set
        {
            LanguageManager.instance = value;
        }
    }
    #endregion Static properties

    #region Public properties

    public Language[] LanguageCollection
    {
        get
        {
            return this.languageCollection; // collection of available languages
        }
        set
        {
            this.languageCollection = value; // collection of available languages
        }
    }

    public LanguageManager.Languages CurrentLanguage
    {
        get
        {
            return this.currentLanguage; // current language from enum
        }
        set
        {
            this.currentLanguage = value; // current language from enum
        }
    }

    public LanguageManager.Languages TargetLanguage
    {
        get
        {
            return this.targetLanguage; // target language from enum
        }
        set
        {
            this.targetLanguage = value; // target language from enum
        }
    }

    public int TargetLanguageId
    {
        get
        {
            // return id from current enum.
            return (int)this.TargetLanguage;
        }
    }

    private Dictionary<string, string> CurrentLanguageData
    {
        get
        {
            return this.currentLanguageData; // data dictionary for currently active language
        }
    }
    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value.</returns>
    /// <param name="key">Key.</param>
    public string GetValue(string key)
    {
        // check value in parameter
        if (key == null)
        {
            return "Klucz jest null-em";
        }

        key = key.Trim();
        string temp = string.Empty;

        // if input is empty
        if (string.Compare(key, string.Empty) == 0)
        {
            return temp;
        }

        // preparation for localization
        temp = key;

        // current language value
        string returnValue;

        // search key in current dictionary
        if (this.CurrentLanguageData.TryGetValue(key, out returnValue))
        {
            // set from search
            temp = returnValue;
        }
        else
        {
            // if key not found
            Debug.Log(string.Format("Klucz [{0}] nie istnieje w pliku lokalizacji.", key));
        }

        return temp;
    } // GetValue ()

    /// <summary>
    /// Sets the language setting.
    /// </summary>
    /// <param name="langId">Lang identifier.</param>
    public void SetLanguageSetting(int langId)
    {
        // cjheck language from language collection
        if (langId >= 0 && langId < this.LanguageCollection.Length)
        {
            // set target language type
            this.TargetLanguage = (LanguageManager.Languages)langId;

            // Set to persitent layer.
            PlayerPrefs.SetInt(GAME_LANGUAGE, langId);
        }
    } // SetLanguageSetting ()

    /// <summary>
    /// Loads saved language
    /// </summary>
    private void LoadLanguageSetting()
    {
        int id = 0;
        if (PlayerPrefs.HasKey(GAME_LANGUAGE))
        {
            id = PlayerPrefs.GetInt(GAME_LANGUAGE);
        }
        else
        {
            PlayerPrefs.SetInt(GAME_LANGUAGE, 0);
        }

        if (id >= 0 && id < this.LanguageCollection.Length)
        {
            this.TargetLanguage = (Languages)id;
            this.CurrentLanguage = this.TargetLanguage;
        }
    }

    protected virtual void Awake()
    {
        LanguageManager.instance = this;

        // if not set
        if (this.languageCollection == null || this.languageCollection.Length == 0)
        {
            this.languageCollection = new Language[System.Enum.GetNames(typeof(LanguageManager.Languages)).Length];
        }

        this.ReloadLanguages();
    } // Awake ()


    public void ReloadLanguages()
    {
        this.LoadLanguageSetting();
        this.ChangeLanguage(this.CurrentLanguage);
    }

    public Language GetCurrLanguage()
    {
        int id = (int)CurrentLanguage;

        if (id >= 0 && id < this.LanguageCollection.Length)
        {
            return this.LanguageCollection[id];
        }
        return null;
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Changes language.
    /// </summary>
    /// <param name="type">Type.</param>
    private void ChangeLanguage(LanguageManager.Languages type)
    {
        // get current language
        Language lang = this.GetCurrLanguage();

        if (lang != null)
        {
            // clear dictionary
            this.CurrentLanguageData.Clear();

            // set current enum type
            this.CurrentLanguage = type;

            // create temp dictionary
            Dictionary<string, string> tempDictionary = new Dictionary<string, string>();

            // load all localization files.
            for (int i = 0; i < lang.LanguageSettings.Count; i++)
            {
                CSVImportSettings fileData = lang.LanguageSettings[i];
                tempDictionary.Clear();
                CSVReader.LoadData(tempDictionary, fileData.TextFile, fileData.ColunmIndex, fileData.LinesToSkip);
                this.InsertValuesToDictionary(this.CurrentLanguageData, tempDictionary);
            }
        }
    } // ChangeLanguage ()


    /// <summary>
    /// Inserts the values to dictionary.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="source">Source.</param>
    private void InsertValuesToDictionary(Dictionary<string, string> target, Dictionary<string, string> source)
    {
        string value;

        // List all key value pairs from source dictionary
        foreach (KeyValuePair<string, string> pair in source)
        {
            // search dictionary at given key
            if (!target.TryGetValue(pair.Key, out value))
            {
                // if not found add value to dictionary
                target.Add(pair.Key, pair.Value);
            }
        }
    }

    #endregion Private methods

    #region PLAYERPREFS
    private const string GAME_LANGUAGE = "GAME_LANGUAGE";
    #endregion PLAYERPREFS

    #region Static fields

    private static LanguageManager instance;
    #endregion Static fields

    #region Public types

    public enum Languages
    {
        English,
        Polish,
        German,
        France,
        Spain,
        Russian,
        Italian
    }
    #endregion Public types

    #region Private fields

    [SerializeField]
    private LanguageManager.Languages currentLanguage;

    private LanguageManager.Languages targetLanguage;

    [SerializeField]
    private Language[] languageCollection = new Language[System.Enum.GetNames(typeof(LanguageManager.Languages)).Length];

    private Dictionary<string, string> currentLanguageData = new Dictionary<string, string>();
    #endregion Private fields
}
