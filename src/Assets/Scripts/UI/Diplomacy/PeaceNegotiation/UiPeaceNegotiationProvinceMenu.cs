/*
 * Province picking menu shown while a proposition list is choosing provinces for a release or
 * acquisition proposition. ShowProvinceMenu stores the list and shows the window. Refresh, which
 * runs again on each GUI update, reads the negotiation's province list for the current pick mode
 * and shows the needed score, the chosen province names and the confirm button. Accept hands
 * control back to the list to close the picker, while cancel first passes every chosen province
 * back through the list's selection handler. The game timer is paused while the window opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiPeaceNegotiationProvinceMenu : UiBaseWindow
{
    [SerializeField]
    private Text neededScore;
    [SerializeField]
    private Text selectedProvinces;
    [SerializeField]
    private Button confirmButton;

    /// <summary>
    /// Language key for the needed-score label; its translated text is read once in OnSpawn.
    /// </summary>
    [SerializeField]
    private string scoreKey = "NEEDED_WAR_SCORE";

    /// <summary>
    /// List running the current pick; it is null when no pick is open, and then Refresh and
    /// GetProvinceList do nothing.
    /// </summary>
    private UiPeaceCategoryPropositionList currProposition;

    private string scoreText;

    /// <summary>
    /// Formats the score with no decimal places.
    /// </summary>
    private string FloatFormat
    {
        get
        {
            return "F0";
        }
    }

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.PeaceNegotiationProvinceMenu = this;
        scoreText = LanguageManager.Instance.GetValue(scoreKey);
    }

    /// <summary>
    /// Confirm starts hidden and is shown by a later Refresh once a province is chosen. The timer
    /// is paused and its buttons disabled only when a time control view exists.
    /// </summary>
    protected override void OnBeforeShowWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
        if (UiTimeControlView.Instance != null)
        {
            GlobalManager.Instance.timer.Pause();
            UiTimeControlView.Instance.SetButtonsActive(false);
        }

        confirmButton.gameObject.SetActive(false);
    }

    protected override void OnBeforeHideWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    public void ShowProvinceMenu(UiPeaceCategoryPropositionList proposition)
    {
        currProposition = proposition;
        Refresh();
        Show();

        // If the opponent owns only its capital and nothing is chosen yet, the capital is picked
        // at once by invoking the camera's selection event, which runs the handler the list
        // subscribed before opening this menu.
        GlobalPlayer player = proposition.CurrPeace.PlayerOponentProposer;
        if (player != null)
        {
            if (player.Provinces.Count == 1 && player.CapialProvince != null)
            {
                var selectableProvinces = GetProvinceList();
                var camera = GlobalManager.Instance.camSelector;
                if (selectableProvinces.Count == 0)
                {
                    camera.SelectProvince(player.CapialProvince);
                    camera.SetTarget(player.CapialProvince.Pos);
                    camera.OnSelectProvince(player.CapialProvince, false);
                }
            }
        }
    }

    public void ProvincAccept()
    {
        if(currProposition != null)
        {
            currProposition.SelectProvincAccept();
            currProposition = null;
        }

        HideWindow();
    }

    /// <summary>
    /// The loop runs over a copy because each handler call goes through the negotiation's toggle
    /// methods, which may change the very list GetProvinceList returns. Passing each chosen
    /// province back through the handler for its mode toggles it again before the list closes the
    /// picker.
    /// </summary>
    public void ProvincCancel()
    {
        if (currProposition != null)
        {
            var list = GetProvinceList();
            var iterationList = new List<PlayerProvince>(list);

            for (int i = 0; i < iterationList.Count; i++)
            {
                var province = iterationList[i];

                if (province != null)
                {
                    if (currProposition.CurrSelectProvinceType == UiPeaceCategoryPropositionList.SelectProvinceType.Acquire)
                    {
                        currProposition.SelectProvinceToAcquire(province.InstanceOnMap, false);
                    }
                    else if (currProposition.CurrSelectProvinceType == UiPeaceCategoryPropositionList.SelectProvinceType.Liberation)
                    {
                        currProposition.SelectProvinceToLiberate(province.InstanceOnMap, false);
                    }
                }
            }
            
            currProposition.SelectProvincCancel();
            currProposition = null;
        }

        HideWindow();
    }

    protected override void OnGuiUpdate()
    {
        Refresh();
    }

    /// <summary>
    /// The list depends on the pick mode and on this category's type. Acquiring under ProposePeace
    /// reads ProvinceToTake, and otherwise ProvinceToGive; liberating reads ProvinceToLiberatePeace
    /// or ProvinceToLiberateSurrender. Returns null when no list or no mode is set.
    /// </summary>
    private List<PlayerProvince> GetProvinceList()
    {
        if (currProposition == null)
        {
            return null;
        }

        PeaceNegotiation peace = currProposition.CurrPeace;

        if (currProposition.CurrSelectProvinceType == UiPeaceCategoryPropositionList.SelectProvinceType.Acquire)
        {
            if (currProposition.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
            {
                return peace.ProvinceToTake;
            }
            else
            {
                return peace.ProvinceToGive;
            }
        }
        else if (currProposition.CurrSelectProvinceType == UiPeaceCategoryPropositionList.SelectProvinceType.Liberation)
        {
            if (currProposition.CategoryType == PeaceNegotiation.PeacePropoposeCategory.ProposePeace)
            {
                return peace.ProvinceToLiberatePeace;
            }
            else
            {
                return peace.ProvinceToLiberateSurrender;
            }
        }

        return null;
    }
     
    private void Refresh()
    {
        if (currProposition == null)
        {
            return;
        }

        PeaceNegotiation peace = currProposition.CurrPeace;
        var list = GetProvinceList();

        if (currProposition.CurrSelectProvinceType == UiPeaceCategoryPropositionList.SelectProvinceType.Acquire)
        {            
            // The needed score is the take score minus the give score, so 35.4 and 10 show as
            // "label : 25%".
            neededScore.text = string.Format("{0} : {1}%", scoreText, (peace.ProvincesTakeScore - peace.ProvincesGiveScore).ToString(FloatFormat));
        }
        else if (currProposition.CurrSelectProvinceType == UiPeaceCategoryPropositionList.SelectProvinceType.Liberation)
        {
            neededScore.text = string.Format("{0} : {1}%", scoreText, (peace.ProvincesLiberateTakeScore - peace.ProvincesLiberateGiveScore).ToString(FloatFormat));
        }
        else
        {
            neededScore.text = string.Empty;
        }

        if (list != null)
        {
            UpdateProvinceList(list);
            // Confirm is allowed only when at least one province is chosen, and SetActive is
            // called only when the state differs.
            bool isConfirmActive = list.Count > 0;
            if (confirmButton.gameObject.activeSelf != isConfirmActive)
            {
                confirmButton.gameObject.SetActive(isConfirmActive);
            }            
        }
    }

    /// <summary>
    /// Joins the provinces' interialName values with ", "; an empty list clears the text.
    /// </summary>
    private void UpdateProvinceList(List<PlayerProvince> provinces)
    {
        string newString = string.Empty;
        for (int i = 0; i < provinces.Count; i++)
        {
            if (i > 0)
            {
                newString += string.Format(", {0}", provinces[i].Prov.interialName);
            }
            else
            {
                newString += string.Format("{0}", provinces[i].Prov.interialName);
            }
            
        }

        selectedProvinces.text = newString;
    }
}
