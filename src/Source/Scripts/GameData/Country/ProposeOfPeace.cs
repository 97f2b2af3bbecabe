/*
 * Settles one negotiated peace term between a winning and a losing player, and holds that term's
 * text and score rules. The localized names and descriptions come from the language manager and
 * are stored in fields. Those fields are then filled with country names and war settings when
 * shown. Affect routes the term's type to one handler: political realignment, army reduction,
 * province transfer, province liberation, or ending project trees. The score reward comes from
 * per-side animation curves evaluated at the opponent's GDP. Every effect reads shared war
 * settings and managers through GlobalManager.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ProposeOfPeace
{
    //-------------------------------------------------------------------------------

    public string name;
    public string nameLocalizationKey;
    public string surrenderName;
    public string surrenderNameLocalizationKey;
    public string description;
    public string descriptionKey;
    public string descriptionSurrender;
    public string descriptionSurrenderKey;
    //---------------------------------------
    public enum ProposeType
    {
        PoliticalVictory,
        Demilitarisation,
        AccuireProvince,
        ReleaseProvince,
        DisableStockExchangeProjects,
        DisableNuclearPotentialProjects,
    };

    /// <summary>
    /// Selects how NeededScore behaves and how ProcessDescription formats its text; Affect takes
    /// its own type argument instead of reading this field.
    /// </summary>
    public ProposeType type;
    //---------------------------------------
    public int neededScore;
    public int affectOnBadBoyWinner;
    public int affectOnBadBoyLoser;
    /// <summary>
    /// Hidden from the inspector, so these are filled at runtime rather than authored in data.
    /// </summary>
    [HideInInspector] public int scorePointToWinner;
    [HideInInspector] public int scorePointToLoser;
    //---------------------------------------
    [SerializeField] AnimationCurve scorePointsForWinner = new AnimationCurve();
    [SerializeField] AnimationCurve scorePointsForLoser = new AnimationCurve();

    //-------------------------------------------------------------------------------
    public int NeededScore
    {
        // Province terms cost nothing here, whatever neededScore holds. For example, an
        // AccuireProvince term with neededScore 30 reports 0, while a Demilitarisation term with
        // 30 reports 30.
        get { if (type == ProposeType.AccuireProvince || type == ProposeType.ReleaseProvince) { return 0; } return neededScore; }
    }

    //-------------------------------------------------------------------------------
    public void LoadLocalization()
    {
        LanguageManager language = LanguageManager.Instance;
        // An empty lookup result keeps the serialized text, so a missing translation falls back to
        // the authored value.
        string loadedValue = language.GetValue(nameLocalizationKey);
        if (loadedValue != string.Empty)
        {
            name = loadedValue;
        }

        loadedValue = language.GetValue(descriptionKey);
        if (loadedValue != string.Empty)
        {
            description = loadedValue;
        }

        loadedValue = language.GetValue(descriptionSurrenderKey);
        if (loadedValue != string.Empty)
        {
            descriptionSurrender = loadedValue;
        }

        // Without a dedicated surrender key the surrender name reuses name, which has just been
        // localized above, so this branch must stay after the name lookup.
        if(!string.IsNullOrEmpty(surrenderNameLocalizationKey))
        {
            loadedValue = language.GetValue(surrenderNameLocalizationKey);
            if (loadedValue != string.Empty)
            {
                surrenderName = loadedValue;
            }
        }
        else
        {
            surrenderName = name;
        }
    }

    //-------------------------------------------------------------------------------
    public string ProcessDescription(string desc, string countryName, string ownCountryName)
    {
        if (type == ProposeType.Demilitarisation)
        {
            float allArmyPercent = GlobalManager.Instance.war.demilitarisationPercentLose;
            // The format string gets {0} other country, {1} own country, {2} army loss as a whole
            // percent and {3} duration. For example, demilitarisationPercentLose 0.25 gives 25.0,
            // which prints as "25".
            return string.Format(desc, countryName, ownCountryName, (allArmyPercent*100.0f).ToString("F0"), GlobalManager.Instance.war.demilitarisationDuration.ToString());
        }
        else
        {
            // Other types supply only the two country names, so their format strings may use only
            // {0} and {1}.
            return string.Format(desc, countryName, ownCountryName);
        }       
    }

    //-------------------------------------------------------------------------------
    public int GetScorePointsReward(GlobalPlayer opponent, bool forLoser = false)
    {
        AnimationCurve curve = forLoser ? scorePointsForLoser : scorePointsForWinner;
        int targetValue = opponent.Economy.GDP.ParameterValue;

        float pointsReal = curve.Evaluate(targetValue);
        // Rounds up so any fractional reward counts as a full point. For example, 12.1 becomes 13,
        // and -2.5 becomes -2.
        targetValue = Mathf.CeilToInt(pointsReal);

        return targetValue;
    }

    //-------------------------------------------------------------------------------
    public bool Affect(ProposeType propositionType, GlobalPlayer winer, GlobalPlayer loser, List<PlayerProvince> provincesToAcquire = null, List<PlayerProvince> provincesToLiberate = null)
    {
        // Returns false only for PoliticalVictory; every other handled type returns true,
        // including province terms with a null list, which do nothing.
        switch (propositionType)
        {
            //------------------------------------------------
            case ProposeType.PoliticalVictory:
                HandlePoliticalVictory(winer, loser);
                return false;
            //------------------------------------------------
            case ProposeType.Demilitarisation:
                HandleDemilitarisation(winer, loser);
                return true;
            //------------------------------------------------
            case ProposeType.AccuireProvince:
                HandleProvincesAcquire(winer, loser, provincesToAcquire);
                break;
            //------------------------------------------------
            case ProposeType.ReleaseProvince:
                HandleProvincesLiberation(winer, provincesToLiberate);
                break;
            //------------------------------------------------
            case ProposeType.DisableStockExchangeProjects:
                DisableStockExchange(loser);
                break;
            case ProposeType.DisableNuclearPotentialProjects:
                DisableNuclearPotentialProjects(loser);
                break;
        }

        return true;
    }

    //------------------------------------------------------------
    void DisableNuclearPotentialProjects(GlobalPlayer loser)
    {
        // Both project-disabling terms share DisableProjects and differ only in which manager's
        // RequiredProjects list is ended.
        List<string> requiredProjecs = GlobalManager.Instance.WarheadsManager.RequiredProjects;
        DisableProjects(loser, requiredProjecs);
    }

    //------------------------------------------------------------
    private void DisableStockExchange(GlobalPlayer loser)
    {
        List<string> requiredProjecs = GlobalManager.Instance.StockExchange.RequiredProjects;
        DisableProjects(loser, requiredProjecs);
    }

    //------------------------------------------------------------
    void DisableProjects(GlobalPlayer loser, List<string> projectsToDisable)
    {
        PlayerPrograms playerPrograms = loser.Programs;
        foreach (string projName in projectsToDisable)
        {
            // Ends the whole tree rooted at each listed project, not only the named project.
            playerPrograms.EndProjectTree(projName);
        }

        // Only AI-controlled players have a controller. Their project handlers are rebuilt so the
        // AI stops relying on the projects that were just ended.
        AIPlayer aiPlayer = loser.AIController;
        if (aiPlayer != null)
        {
            // Both handler sets, peace-time and war, keep their own project handler, so each must
            // be rebuilt.
            RecalculateProjectsForAI(aiPlayer, aiPlayer.normalActionHandlers);
            RecalculateProjectsForAI(aiPlayer, aiPlayer.warActionHandlers);
        }
    }

    //------------------------------------------------------------
    void RecalculateProjectsForAI(AIPlayer aiPlayer, List<ActionHandler> handlersList)
    {
        ActionHandler handler = aiPlayer.GetHandler(handlersList, ActionHandler.Type.ProjectHandler);
        // The type test also rejects a null handler, so a list without a project handler is
        // skipped.
        if(handler is ProjectHandler)
        {
            ProjectHandler projectHandler = handler as ProjectHandler;
            projectHandler.RecalculateImplementedProjects();
        }
    }

    //------------------------------------------------------------
    void HandleProvincesLiberation(GlobalPlayer winner, List<PlayerProvince> provincesToLiberate)
    {
        if (provincesToLiberate != null)
        {
            foreach (PlayerProvince targetProvince in provincesToLiberate)
            {
                // The province first joins its current owner's core. The new country is then
                // created from it, with the current owner and the winner passed in.
                targetProvince.Owner.AddProvinceToCountryCore(targetProvince);

                GlobalPlayer newCountry = GlobalManager.Instance.Countries.CreateNewCountry(targetProvince, targetProvince.Owner, winner, null, false, true, true, true);

                // The achievement check runs once per liberated province, and only when the winner
                // is human and the achievement manager exists.
                if (winner.IsHumanPlayer && AchievementsManager.Instance != null)
                {
                    AchievementsManager.Instance.CheckAchievement(AchievementsManager.Instance.LiberateProvinceNegotiationsAchievement);
                }
            }
        }
    }

    //------------------------------------------------------------
    void HandleProvincesAcquire(GlobalPlayer winner, GlobalPlayer loser, List<PlayerProvince> provincesToAcquire)
    {
        if (provincesToAcquire == null)
        {
            return;
        }

        foreach(PlayerProvince targetProvince in provincesToAcquire)
        {
            // find player in block of loser who own this province
            GlobalPlayer playerWithProvince = FindPlayerWithProvince(loser.PlayersInBlock, targetProvince);
            if (playerWithProvince != null && targetProvince != null)
            {
                // check if player is willing to give and can give this province at the moment
                string provinceId = targetProvince.Prov.id;
                // Two gates apply in turn: the holder must be able to give the province, then the
                // winner must be able to take it from the loser. Debug war mode bypasses only the
                // second gate.
                if (playerWithProvince.CanGiveProvince(provinceId))
                {
                    if (winner.CanTakeProvinces(provinceId, loser) || GlobalManager.Instance.war.debugWarMode)
                    {
                        playerWithProvince.GiveProvinceToOtherPlayer(winner, targetProvince, true, false, true, true);
                        // After the transfer, the province is registered as a core province of the
                        // former holder's country, with the winner passed in.
                        playerWithProvince.Country.AddCoreProvince(targetProvince, winner);

                        if (AchievementsManager.Instance != null && winner.IsHumanPlayer)
                        {
                            AchievementsManager.Instance.CheckAchievement(AchievementsManager.Instance.AcquireProvinceNegotiationsAchievement);
                        }
                    }
                }
            }
        }
    }


    //------------------------------------------------------------
    void HandleDemilitarisation(GlobalPlayer winner, GlobalPlayer loser)
    {
        // Applies the configured loss fraction, the same value ProcessDescription shows as a
        // percent, to the loser's army.
        loser.Army.DemilitarisationArmyAdd(GlobalManager.Instance.war.demilitarisationPercentLose, true);
    }

    //------------------------------------------------------------
    void HandlePoliticalVictory(GlobalPlayer winner, GlobalPlayer loser)
    {
        if (loser.MemberOfBlock != null)
        {
            // The loser's block is dissolved before its politics are rewritten, which removes all
            // of its members.
            GlobalManager.Instance.blocks.DestroyBlockAndRemoveMembers(loser.MemberOfBlock, false);
        }

        // Automatic system change is switched off while the three parameters are copied one by
        // one. It is switched back on before GetPoliticSystem evaluates the final combination.
        loser.DisableSystemAutochange = true;
        // The winner's clamped values are copied, so the loser receives values within the
        // parameter's range.
        loser.EconomyControl.ParameterValue = winner.EconomyControl.ParameterValueClamped;
        loser.Control.ParameterValue = winner.Control.ParameterValueClamped;
        loser.Militarism.ParameterValue = winner.Militarism.ParameterValueClamped;

        loser.DisableSystemAutochange = false;
        loser.GetPoliticSystem();
    }

    //------------------------------------------------------------
    GlobalPlayer FindPlayerWithProvince(List<GlobalPlayer> block, PlayerProvince province)
    {
        foreach(GlobalPlayer members in block)
        {
            // Provinces are matched by id rather than by reference, so any PlayerProvince with the
            // same underlying id is found.
            PlayerProvince foundProvince = members.Provinces.Find((PlayerProvince pr) => {
                return pr.Prov.id == province.Prov.id;
            });
            if (foundProvince != null)
            {
                // Returns the first block member holding the province, or null when no member
                // holds it.
                return members;
            }
        }

        return null;
    }

} //public class ProposeOfPeace 
