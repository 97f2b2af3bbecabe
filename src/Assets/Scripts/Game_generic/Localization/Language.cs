#region Usings

using System.Collections.Generic;
using UnityEngine;
using TMPro;

#endregion Usings

/// <summary>
/// Simple class to hold pairs of key -> localized value, as well as language flag.
/// </summary>
[System.Serializable]
public class Language : MonoBehaviour
{
    #region Private fields

    [SerializeField]
	private Sprite languageFlag;

	[SerializeField]
	private string languageNameKey;

	[SerializeField]
	private List<CSVImportSettings> languageSettings = new List<CSVImportSettings>();

    [SerializeField] private TMP_FontAsset provinceFontAsset = null;

    [SerializeField] private bool spritesInTextHaveScale = false;

    [SerializeField] private float spritesInTextScale = 1.0f;
	#endregion Private fields

    #region Public properties

    public List<CSVImportSettings> LanguageSettings
	{
		get
		{
			return this.languageSettings; // language setting
		}
	}

	public Sprite LanguageFlag
	{
		get
		{
			return this.languageFlag; // language flag
		}
	}

	public string LanguageNameKey
	{
		get
		{
			return this.languageNameKey; // language name key
		}
	}

    public TMP_FontAsset ProvinceFontAsset
    {
        get
        {
            return this.provinceFontAsset;
        }
    }

    public bool SpritesInTextHaveScale
    {
        get
        {
            return this.spritesInTextHaveScale;
        }
    }

    public float SpritesInTextScale
    {
        get
        {
            return this.spritesInTextScale;
        }
    }
	#endregion Public properties

    #region Public methods

    /// <summary>
    /// Sets the scale in sprite asset provided with the scale from this language.
    /// </summary>
    /// <param name="spritesInTextAtlas"> Sprite Asset for sprites in text labels. </param>
    /// <param name="scale"> New scale. </param>
    public void ScaleFontAsset(TMP_SpriteAsset spritesInTextAtlas, float scale)
    {
        for (int i = 0; i < spritesInTextAtlas.spriteInfoList.Count; i++)
        {
            spritesInTextAtlas.spriteInfoList[i].scale = scale;
        }
    } // ScaleFontAsset ()

    protected virtual void Start() { }

    protected virtual void Update() { }

    protected virtual void Awake() { }
	#endregion Public methods
}
