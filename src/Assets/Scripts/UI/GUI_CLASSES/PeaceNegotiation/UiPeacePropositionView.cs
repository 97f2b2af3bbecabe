/*
 * Fills one row of the peace negotiation window for one proposition: its name, description, needed
 * war score, and score and warmonger values for both sides. UpdateProposition is the entry point.
 * It stores the proposition and the negotiation, then chooses surrender or regular text from the
 * parent list's category. HandlePropositonSettings then shows or hides the per-side values. The
 * row is then either disabled, when a core-only annexation leaves no province to take, or its
 * selection is applied and the chosen provinces are added by SpecialUpdate. SelectProposition
 * passes a click to the parent list, and for province propositions the ContextLocker can block it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Props template for negotiation
/// this class should be equal UIProposeTemplate class'
/// </summary>
public class UiPeacePropositionView : UiBasicView
{
    /// <summary>
    /// Mirrors IsActive, and is forced off whenever the row is disabled.
    /// </summary>
    [SerializeField]
    protected Toggle selectToggle;
    [SerializeField]
    private Text propositionName;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Text neededScore;
    /// <summary>
    /// Player A is the negotiation's opponent proposer. SetupHide shows this label's parent only
    /// when the value is non-zero.
    /// </summary>
    [SerializeField]
    private Text playerAScore;
    [SerializeField]
    private Text playerAWarmonger;
    /// <summary>
    /// Player B is the negotiation's peace proposer, with the same non-zero visibility rule as
    /// player A's labels.
    /// </summary>
    [SerializeField]
    private Text playerBScore;
    [SerializeField]
    private Text playerBWarmonger;

    //Reference text for score of this proposistion
    [SerializeField]
    private string scoreKey = "NEEDED_WAR_SCORE";
    /// <summary>
    /// Localized prefix for every needed-score label, resolved from scoreKey.
    /// </summary>
    private string scoreText;

    // start initialization
    private void Start()
    {
        // Resolved once, so changing scoreKey after Start does not change the prefix.
        scoreText = LanguageManager.Instance.GetValue(scoreKey);
    }

    /// <summary>
    /// List of proposition containig type of category
    /// modified in inpector view
    /// </summary>
    public UiPeaceCategoryPropositionList ParentList { get; set; }

    /// <summary>
    /// Currenty showing proposition of peace
    /// </summary>
    public ProposeOfPeace CurrProposition { get; private set; }

    /// <summary>
    /// Reference for negotiation object
    /// </summary>
    public PeaceNegotiation CurrNegotiation { get; private set; }

    /// <summary>
    /// Is proposition selected
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// Can proposition be selected
    /// </summary>
    public bool IsEnable { get; private set; }

    /// <summary>
    /// Holds the processed description for the current category. The description label itself can
    /// later be replaced by the disabled message or have province names appended.
    /// </summary>
    private string descritionText;

    /// <summary>
    /// Demanded peace proposition view
    /// </summary>
    /// <param name="proposition"></param>
    /// <param name="isSelected"></param>
    public void UpdateProposition(ProposeOfPeace proposition, PeaceNegotiation negotiation, bool isSelected )
    {
        // Both are stored before the ParentList check, so a view outside a list still keeps the
        // data but draws nothing.
        CurrProposition = proposition;
        CurrNegotiation = negotiation;

        //Dont operate if not in game peace window
        if (ParentList==null) return;
    
        // In the surrender category the proposition is read from the giving side. That means the
        // surrender name and description are used, and the winner and loser values are swapped.
        bool isSurrenderCategory = ParentList.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender;
        // Only acquire-province and release-province propositions depend on the provinces chosen
        // in the negotiation.
        bool isntProvinceSelectCategory = CurrProposition.type != ProposeOfPeace.ProposeType.AccuireProvince &&
                                          CurrProposition.type != ProposeOfPeace.ProposeType.ReleaseProvince;
        
        // The opponent proposer's name is passed first and the peace proposer's second into
        // ProcessDescription for both text variants.
        string playerAName = negotiation.PlayerOponentProposer.Country.interialName;
        string playerBName = negotiation.PlayerPeaceProposer.Country.interialName;
        
        // play name
        if (isSurrenderCategory)
        {
            propositionName.text = CurrProposition.surrenderName;
            descritionText = CurrProposition.ProcessDescription(CurrProposition.descriptionSurrender, playerAName, playerBName);

        }
        else
        {
            propositionName.text = CurrProposition.name;
            descritionText = CurrProposition.ProcessDescription(CurrProposition.description, playerAName, playerBName);
        }
        description.text = descritionText;
        // nedeed score
        neededScore.text = string.Format("{0}: {1}%", scoreText, CurrProposition.neededScore.ToString());
        // special switching to hide scores if only theirs parent is active
        HandlePropositonSettings(isSurrenderCategory, isntProvinceSelectCategory);

        // Is proposition enable
        if (ProposeCantSelectAnyProvinces(proposition, negotiation))
        {
            // The localized core-only message replaces the whole description. The toggle is
            // cleared whatever isSelected was.
            description.text = LanguageManager.Instance.GetValue("DEMOCRACY_CAN_TAKE_ONLY_CORE");
            IsEnable = false;
            IsActive = false;
            selectToggle.isOn = IsActive;
        }
        else
        {
            // Only enabled rows take the caller's selection and the province details.
            IsEnable = true;
            // activity flags
            IsActive = isSelected;
            selectToggle.isOn = IsActive;
            // Specyfic information about province selection
            SpecialUpdate();
        }
    }

    /// <summary>
    /// Czy mozna wybrac jakies prowincje
    /// </summary>
    /// <param name="proposition"></param>
    /// <param name="negotiation"></param>
    /// <returns></returns>
    private bool ProposeCantSelectAnyProvinces(ProposeOfPeace proposition, PeaceNegotiation negotiation)
    {
        // Only acquire-province propositions can be disabled here. Every other type falls through
        // and returns false, so the row stays enabled.
        if (CurrProposition.type == ProposeOfPeace.ProposeType.AccuireProvince)
        {
            bool coreRequered = false;
            GlobalPlayer receiver, giver;
            // In the peace category the peace proposer receives provinces from the opponent, and
            // in the surrender category it is the reverse. The core requirement always comes from
            // the receiver's political system.
            if (ParentList.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
            {
                coreRequered = negotiation.PlayerPeaceProposer.PoliticSystem.coreRequireToAnnexation;
                receiver = negotiation.PlayerPeaceProposer;
                giver = negotiation.PlayerOponentProposer;
            }
            else
            {
                coreRequered = negotiation.PlayerOponentProposer.PoliticSystem.coreRequireToAnnexation;
                receiver = negotiation.PlayerOponentProposer;
                giver = negotiation.PlayerPeaceProposer;
            }

            // Without a core requirement the row stays enabled without checking any province.
            if (coreRequered)
            {
                // jesli jest wymaganie bycia coreem 
                // to trzeba sprawdzic dla lsity
                int validProvinces = 0;
                // Counts every province of the giver that the receiver may take. For example, a
                // giver with 4 provinces where none passes CanTakeProvinces gives 0, so the method
                // returns true and the row is disabled.
                foreach (var item in giver.Provinces)
                {
                    // check if province can by selected
                    if (receiver.CanTakeProvinces(item.Prov.id, giver))
                    {
                        validProvinces++;
                    }
                }

                return validProvinces == 0;
            }            
        }

        return false;
    }

    /// <summary>
    /// Entry point for clicks. It is ignored when the view has no parent list or the row was
    /// disabled in UpdateProposition.
    /// </summary>
    public void SelectProposition()
    {
        if (ParentList != null && IsEnable)
        {
            if (CurrProposition.type == ProposeOfPeace.ProposeType.AccuireProvince ||
               CurrProposition.type == ProposeOfPeace.ProposeType.ReleaseProvince)
            {
               // For province propositions the click is dropped unless ContextLocker.CheckIfActive
               // returns true.
               if (!ContextLocker.CheckIfActive()) return;
            }
            ParentList.SelectProposition(this, CurrProposition);
        }
    }

    #region helpers functions
    /// <summary>
    /// Non-province propositions take the rewards straight from the proposition. The reward flag is
    /// false for the opponent and true for the peace proposer in the peace category, and swapped in
    /// surrender, as are the winner and loser warmonger values. Province propositions scale the
    /// reward by the number of chosen provinces and take their warmonger values from the
    /// negotiation.
    /// </summary>
    private void HandlePropositonSettings(bool isSurrenderCategory, bool isntProvinceSelectCategory)
    {
        // Special secen
        if (isntProvinceSelectCategory)
        {
            if (!isSurrenderCategory)
            {
                SetupHide(playerAScore, CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerOponentProposer, false));
                SetupHide(playerBScore, CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerPeaceProposer, true));
                SetupHide(playerAWarmonger, CurrProposition.affectOnBadBoyWinner);
                SetupHide(playerBWarmonger, CurrProposition.affectOnBadBoyLoser);
            }else
            {
                SetupHide(playerAScore, CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerOponentProposer, true));
                SetupHide(playerBScore, CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerPeaceProposer, false));
                SetupHide(playerAWarmonger, CurrProposition.affectOnBadBoyLoser);
                SetupHide(playerBWarmonger, CurrProposition.affectOnBadBoyWinner);
            }
       
        }else
        {   //Special secen for proposition settings
            // Example: 3 provinces in ProvinceToTake and a per-province reward of 5 show 15. An
            // empty list gives 0, which hides both score rows.
            int provNr = 0;
            if (CurrProposition.type == ProposeOfPeace.ProposeType.AccuireProvince)
            {
                // five to zabranie
                if (!isSurrenderCategory)
                {
                    provNr = CurrNegotiation.ProvinceToTake.Count;
                    SetupScore(provNr, false);
                }else{
                    provNr = CurrNegotiation.ProvinceToGive.Count;
                    SetupScore(provNr, true);
                }
                // The warmonger values here are negotiation totals and do not depend on the
                // category.
                SetupHide(playerAWarmonger, CurrNegotiation.BadBoyProvincesAcquirePointProposer);
                SetupHide(playerBWarmonger, CurrNegotiation.BadBoyProvincesAcquirePointOponent);
                
            }else
            {
                if (!isSurrenderCategory)
                {
                    provNr = CurrNegotiation.ProvinceToLiberatePeace.Count;
                    SetupScore(provNr, false);
                }else{
                    provNr = CurrNegotiation.ProvinceToLiberateSurrender.Count;
                    SetupScore(provNr, true);
                }
                SetupHide(playerAWarmonger, CurrNegotiation.BadBoyProvincesLiberationPointProposer);
                SetupHide(playerBWarmonger, CurrNegotiation.BadBoyProvincesLiberationPointOponent);
            }
        }
    }
    // Setup score if this is not selectable proposition
    private void SetupScore(int provNr, bool switchWinner)
    {
        if (!switchWinner)
        {
            SetupHide(playerAScore, provNr * CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerOponentProposer, false));
            SetupHide(playerBScore, provNr * CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerPeaceProposer, true));
        }
        else
        {
            SetupHide(playerAScore, provNr * CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerOponentProposer, true));
            SetupHide(playerBScore, provNr * CurrProposition.GetScorePointsReward(CurrNegotiation.PlayerPeaceProposer, false));
        }
    }

    /// <summary>
    /// Proposition tpl
    /// </summary>
    private void SpecialUpdate()
    {
        // Reads ParentList.CurrPeace, not CurrNegotiation. When it is null, the proposition's own
        // needed score and plain description stay.
        PeaceNegotiation currPeace = ParentList.CurrPeace;
        if (currPeace == null) return;

        if (CurrProposition.type == ProposeOfPeace.ProposeType.AccuireProvince)
        {
            if (ParentList.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
            {
                // The proposition's needed score is replaced by the negotiation's score for the
                // provinces chosen so far.
                neededScore.text = string.Format("{0}: {1}%", scoreText, currPeace.ProvincesTakeScore.ToString());
                UpdateProvinceList(currPeace.ProvinceToTake, description);
            }else if (ParentList.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender)
            {
                neededScore.text = string.Format("{0}: {1}%", scoreText, currPeace.ProvincesGiveScore.ToString());
                UpdateProvinceList(currPeace.ProvinceToGive, description);
            }
        }else if (CurrProposition.type == ProposeOfPeace.ProposeType.ReleaseProvince)
        {
            if (ParentList.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
            {
                neededScore.text = string.Format("{0}: {1}%", scoreText, currPeace.ProvincesLiberateTakeScore.ToString());
                UpdateProvinceList(currPeace.ProvinceToLiberatePeace, description);
            }else if (ParentList.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender)
            {
                neededScore.text = string.Format("{0}: {1}%", scoreText, currPeace.ProvincesLiberateGiveScore.ToString());
                UpdateProvinceList(currPeace.ProvinceToLiberateSurrender, description);
            }
        }
    }

    // Add province names to tactical changes reward descriptions 
    private void UpdateProvinceList(List<PlayerProvince>provinces, Text label)
    {
        // Builds a comma-separated list. For example, two provinces named A and B give "A, B", so
        // " : (A, B)" is added. An empty list adds " : ()".
        string provNames = string.Empty;
        // Add provinces to labels
        for (int i=0; i < provinces.Count;i++ )
        {
            if (i > 0)
                 provNames += string.Format(", {0}", provinces[i].Prov.interialName);
            else
                provNames += string.Format("{0}", provinces[i].Prov.interialName);

        }
        // Appends to the description label after UpdateProposition has just set it, so repeated
        // updates do not stack province lists.
        description.text += string.Format(" : ({0})", provNames);
    }

    // Hide inputed elements
    private void SetupHide(Text label, int value)
    {
        
        // Visibility is toggled on the label's parent so that its surrounding elements hide with
        // it. A label without a parent keeps both its visibility and its text unchanged.
        Transform parentforThisComponent = label.transform.parent;
        bool active = value != 0;
        if (parentforThisComponent != null)
        {
            parentforThisComponent.gameObject.SetActive(active);
            label.text = value.ToString();
        }
    }
    
    #endregion
}
