/*
 * Keeps the inspector-configured settings for each popup type, each an optional icon, and exposes
 * them through a static Instance assigned in Awake. GetPopupSetting searches the list in order and
 * returns the first entry with the requested type, or null when none matches, so callers have to
 * handle a missing setting. Start hands the language manager to every entry's Setup. The class
 * also exposes a title length limit set in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiPopupSetupManager : MonoBehaviour
{

    /// <summary>
    /// Each member has an explicit value and 39 is absent; a new member should take an unused
    /// number so existing values stay the same.
    /// </summary>
    public enum PopupType
    {
        empty                 = 0,
        //stock market
        stockOpen             = 1,
        stockClose            = 2,
        stockMemberOut        = 3,
        stockMemberBonus      = 4,
        stockMemberNerf       = 5,
        stockEmbargoAdd       = 6,
        stockEmbargoRemove    = 7,
        //nuclear policy
        nukeThem              = 8,
        //projects
        projectNoSlot         = 9,
        projestJustRunning    = 10,
        projectNoResources    = 11,
        //save&load
        saveDelete            = 12,
        saveOverwrite         = 13,
        //operations
        operationClose        = 14,
        //resolutions
        resolutionText        = 15,
        resolutionAdd         = 16,
        resolutionVotingRemove= 17,
        //armies
        operationNoUnits      = 18,
        operationRetreat      = 19,
        //blocks
        blockAdd              = 20,
        blockJoinInWar        = 21,
        blockDismist          = 22,
        //nukes
        blockDestroyed        = 23,
        nukeFail              = 24,
        //peace
        peaceAccept           = 25,
        peaceRefuse           = 26,
        //rebels
        rebelOther            = 27,
        rebelOwn              = 28,
        //tasks
        taskRefuse            = 29,
        //terror
        terrorAccept          = 30,
        terrorWin             = 31,
        //war
        warOthers             = 32,
        warOwn                = 33,
        //uniqueProjects
        uniqueProjectOwn      = 34,
        uniqueProjectOther    = 35,
        //terrorAttack
        terrorAttack          = 36,
        //operations
        operationWin          = 37,
        operationLose         = 38,
        //operations score
        operationScore        = 40,
        //resolutionsLogs
        rebelWin              = 41,
        rebelLose             = 42,
        resolutionVote        = 43,
        resolutionRemoveVote  = 44,
        resolutionNoneVote    = 45,
        resolutionVoteRemove  = 46,
        spyFailOwn            = 47,
        spyFaiOther           = 48,
        spySuccesOther        = 49,
        //Add integrator
        blockIntegratorCancel = 50,
        //Strategy on region
        strategyProvinceDescription = 51
    }

    /// <summary>
    /// Serializable so entries can be edited in the popupsSettings list in the inspector; HaveIcon
    /// is true only when a sprite is assigned.
    /// </summary>
    [Serializable]
    public class PopupSetting
    {
        public UiPopupSetupManager.PopupType type;
        public Sprite icon;

        public bool HaveIcon
        {
            get
            {
                return this.icon != null;
            }
        }

        public void Setup(LanguageManager localizer)
        {
        }
    }

    /// <summary>
    /// Exposed read-only through MaxTitleLenght; this class does not apply the limit itself.
    /// </summary>
    [SerializeField]
    private int maxTitleLenght = 30;

    [SerializeField]
    private List<PopupSetting> popupsSettings = new List<PopupSetting>();

    public static UiPopupSetupManager Instance
    {
        get
        {
            return UiPopupSetupManager.instance;
        }
    }

    public int MaxTitleLenght
    {
        get
        {
            return this.maxTitleLenght;
        }
    }

    /// <summary>
    /// Instance refers to the last manager whose Awake ran, and it is null until one has run.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    private  void Start()
    {
        LanguageManager langManger = LanguageManager.Instance;
        foreach (PopupSetting type in popupsSettings)
        {
            type.Setup(langManger);
        }
    }

    /// <summary>
    /// Linear search; if two entries share a type, the earlier one in the list wins.
    /// </summary>
    public PopupSetting GetPopupSetting(UiPopupSetupManager.PopupType type)
    {
        for (int i = 0; i < popupsSettings.Count; i++)
        {
            if(popupsSettings[i].type == type)
            {              
                return popupsSettings[i];
            }           
        }
        return null;
    }    

    private static UiPopupSetupManager instance;
}
