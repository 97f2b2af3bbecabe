/*
 * Pooled row of modifier icons for a list of parameter types belonging to one player. Refresh runs
 * on every FixedUpdate and on province selection. It hands out pool icons in order, configures one
 * for each static or dynamic modifier that passes the filters, deactivates the rest and counts how
 * many stay visible. When that count changes, sprites are switched off for the pass in which the
 * grid repositions and switched back on at the next FixedUpdate. The player is CustomPlayer when
 * set, otherwise one obtained from PlayerInfo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Отвечает за расстановку Иконок изменений в UIMap и Большом интерфейсе
/// </summary>
public class ParamterIconBar : MenuItemView
{
    /// <summary>
    /// Deferred sprite step carried from one FixedUpdate to the next; FixedUpdate acts only on
    /// ShowAll.
    /// </summary>
    private enum SpriteShowAction
    {
        None,
        HideAll,
        ShowAll
    }

    //------------------------------------------------------------------------
    #region Member

    [SerializeField]
    UIWidget parentWidget;

    /// <summary>
    /// When set and parentWidget exists, the widgets of new icons get depths stacked above the
    /// parent's depth.
    /// </summary>
    [SerializeField]
    bool useParentWidgetDepth;

    [SerializeField]
    ParamterIconBar.ShowingBehaviour showBehaviuor = ShowingBehaviour.ShowAll;

    /// <summary>
    /// Selects which modifier lists CheckParamter walks: ShowAll walks both the static and dynamic
    /// lists, and the other two values walk one list each.
    /// </summary>
    public enum ShowingBehaviour
    {
        ShowAll,
        ShowDynamicModificators,
        ShowStaticModificators,
    }

    #region MODIFIERS
    /// <summary>
    /// Типы параметров отображаемых в данном баре.
    /// </summary>
    [SerializeField]
    List<ParameterProvider.ParameterMappingType> parmeterTypes = new List<ParameterProvider.ParameterMappingType>();

    /// <summary>
    /// Какие статические модификаторы отсекать
    /// </summary>
    [SerializeField]
    List<string> staticModifiersToIgnore = new List<string>();

    /// <summary>
    /// Какие динамические модификаторы отсекать
    /// </summary>
    [SerializeField]
    List<string> dynamicModifiersToIgnore = new List<string>();

    /// <summary>
    /// Только эти статические модификаторы будут показаны
    /// </summary>
    [SerializeField]
    List<string> showOnlyThoseModifiers = new List<string>();


    /// <summary>
    /// Список иконок, все могут быть не активны, но ничего не значит.
    /// </summary>
    List<IconBarModificator> icons = new List<IconBarModificator>();

    /// <summary>
    /// Парентовый грид для иконок.
    /// </summary>
    [SerializeField]
    UIGrid iconListRoot;

    /// <summary>
    /// Префаб иконы отвкечающий за отображение информации о модификаторах.
    /// </summary>
    [SerializeField]
    GameObject iconModifierPrefab;

    /// <summary>
    /// Задний фон всех иконок.
    /// </summary>
    [SerializeField]
    UISprite iconListBackground;

    /// <summary>
    /// Gap between parentWidget's depth and the first widget of a newly added icon.
    /// </summary>
    [SerializeField]
    int iconDepthOffset = 1;
    #endregion

    /// <summary>
    /// Next pool slot to hand out; it is reset to 0 at the start of each Refresh and shared by all
    /// parameters in that pass.
    /// </summary>
    private int iconIndex;

    /// <summary>
    /// Icons configured as visible in the current pass; it is compared with prevVisibleIcons to
    /// detect a layout change.
    /// </summary>
    private int visibleIcons;

    private int prevVisibleIcons;

    private ParamterIconBar.SpriteShowAction spriteAction = SpriteShowAction.None;

    private string targetId = string.Empty;

    #endregion

    //------------------------------------------------------------------------
    #region Properties


    public PlayerInfoProvider PlayerInfo
    {
        get
        {
            return GlobalManager.Instance.PlayerInfo;
        }
    }

    /// <summary>
    /// Типы параметров отображаемых в данном баре.
    /// </summary>
    public List<ParameterProvider.ParameterMappingType> ParmeterTypes
    {
        get
        {
            return parmeterTypes;
        }
    }

    public GlobalPlayer CustomPlayer
    {
        get;
        set;
    }

    public string TargetId
    {
        get
        {
            return targetId;
        }
        set
        {
            targetId = value;
        }
    }

    #endregion

    //------------------------------------------------------------------------
    #region MonoBehaviors

    void Start()
    {
        if (GlobalManager.Instance.camSelector != null)
        {
            // Province selection triggers an immediate refresh on top of the FixedUpdate one;
            // OnDestroy removes the same handler.
            GlobalManager.Instance.camSelector.OnSelectProvince += this.Refresh;
        }
    }

    
    void OnDestroy()
    {
        if (GlobalManager.Instance.camSelector != null)
        {
            // Unsubscribing stops the selector from invoking Refresh on a destroyed bar.
            GlobalManager.Instance.camSelector.OnSelectProvince -= this.Refresh;
        }
    }

    void FixedUpdate()
    {
        // Re-enables the sprites hidden in the previous pass, once the grid has had a pass to
        // reposition.
        if (spriteAction == SpriteShowAction.ShowAll)
        {
            SwitchAllSprites(true);
            spriteAction = SpriteShowAction.None;
        }

        // Passes no province; Refresh reads the current selection from camSelector itself.
        Refresh(null, true);
    }

    #endregion

    //------------------------------------------------------------------------
    #region Main functions

    /// <summary>
    /// Обновить бар.
    /// </summary>
    public void Refresh(ProvinceOnMap province, bool contex)
    {
        GlobalPlayer selPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        PlayerProvince selProv = GlobalManager.Instance.camSelector.SelectedPlayerProvince;

        // A custom player overrides the one from PlayerInfo. A null player makes every parameter
        // lookup return null, so no parameter is checked.
        GlobalPlayer player = CustomPlayer == null ? PlayerInfo.GetPlayer(checkForHumanPlayer) : CustomPlayer;
        

        // Restarts the pool at slot 0, so icons are handed out in order across all parameter
        // types.
        iconIndex = 0;

        prevVisibleIcons = visibleIcons;
        visibleIcons = 0;

        foreach (ParameterProvider.ParameterMappingType parameterType in ParmeterTypes)
        {
            BaseParameter parameter = ParameterProvider.GetPlayerParameter(player, parameterType);
            if (parameter != null)
            {
                // Modifier values are recalculated before they are read below.
                parameter.CalculateModificators();
                CheckParamter(parameter);
            }
        }

        // Asks the grid to lay out again, since icons may have been activated or deactivated.
        iconListRoot.repositionNow = true;

        // Example: 3 visible icons in the last pass and 4 now hides all active sprites now and
        // schedules ShowAll for the next FixedUpdate.
        if (prevVisibleIcons != visibleIcons)
        {
            spriteAction = SpriteShowAction.ShowAll;
            SwitchAllSprites(false);
        }

        if (iconListBackground != null)
        {
            // The background shows only when at least one icon is visible.
            iconListBackground.enabled = visibleIcons > 0 ? true : false;
        }
    }

    void SwitchAllSprites(bool show)
    {
        foreach (IconBarModificator icon in icons)
        {
            // Only icons active in the hierarchy are touched; inactive pooled icons keep their
            // sprite state.
            if (icon.gameObject.activeInHierarchy)
            {
				icon.sprite.enabled = show;
            }
        }

    }

    /// <summary>
    /// Проверяет насколько значимо каждый модификатор, если он значим то настраивает его иконку.
    /// Если он не значим тогда отключает иконку.
    /// </summary>
    /// <param name="parameter">Параметр.</param>
    void CheckParamter(BaseParameter parameter)
    {
        GlobalPlayer selectedPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        IconBarModificator currIcon = null;
        if (showBehaviuor != ShowingBehaviour.ShowDynamicModificators)
        {
            foreach (ParameterModifier modifier in parameter.StaticModificator)
            {
                // A non-empty whitelist takes precedence and the ignore list is not consulted; the
                // same rule applies to dynamic modifiers below.
                if (showOnlyThoseModifiers.Count > 0)
                {
                    if (!showOnlyThoseModifiers.Contains(modifier.ModifierId))
                    {
                        continue;
                    }
                }
                else
                {
                    if (staticModifiersToIgnore.Contains(modifier.ModifierId))
                        continue;
                }
                
                // A slot is taken before the visibility test, so a hidden modifier still uses up a
                // slot and deactivates it.
                currIcon = GetModIcon();

                // Uses the same test as ParameterModifier.HandleIconBarModificator: a non-zero
                // value and ShouldBeenShow.
                if (modifier.CurrentValue != 0f && modifier.ShouldBeenShow())
                {
                    currIcon.icon.mainTexture = modifier.Icon;
					currIcon.tooltip.SetText(string.Format("{0} {1}", modifier.InterialName, modifier.StringValue));

                    visibleIcons++;
                }
                else
                {
                    currIcon.gameObject.SetActive(false);
                }
            }
        }

        if (showBehaviuor != ShowingBehaviour.ShowStaticModificators)
        {
            foreach (ParameterModifierDynamic modifier in parameter.DynamicModificator)
            {
                if (showOnlyThoseModifiers.Count > 0)
                {
                    if (!showOnlyThoseModifiers.Contains(modifier.ModifierId))
                    {
                        continue;
                    }
                }
                else
                {
                    if (dynamicModifiersToIgnore.Contains(modifier.ModifierId))
                        continue;
                }
                
                currIcon = GetModIcon();

                if (modifier.CurrentValue != 0f)
                {
                    // A dynamic modifier tied to another player is shown only while that player is
                    // the selected one.
                    if (modifier.OtherPlayer != null && modifier.OtherPlayer != selectedPlayer)
                    {
                        currIcon.gameObject.SetActive(false);
                    }
                    else
                    {
                        currIcon.icon.mainTexture = modifier.EffectIcon;
						currIcon.tooltip.SetText(string.Format("{0} {1}", modifier.EffectName, modifier.StringValue));

                        visibleIcons++;
                    }
                }
                else
                {
                    currIcon.gameObject.SetActive(false);
                }
            }
        }

        // Deactivates every slot past the last one used. Because this runs after each parameter,
        // later parameters reactivate the slots they take through GetModIcon.
        for (int n = iconIndex; n < icons.Count; n++)
        {
            icons[n].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Вовращает иокнку для модификаторов. Если существующая не нужна тогда захватывает спецальный
    /// индекс и перемещает его на нужный слот.
    /// </summary>
    /// <returns>Иконка.</returns>
    IconBarModificator GetModIcon()
    {
        IconBarModificator icon = null;
        // When every pooled icon is in use a new one is instantiated: with 4 icons and iconIndex
        // 4, AddIcon appends a fifth at index 4.
        if (iconIndex > icons.Count - 1)
        {
            icon = AddIcon();  //Если мы исчерпали иконки создаем новую
        }
        else
        {
            icon = icons[iconIndex];
        }

        iconIndex++;

        // Every returned icon is activated; callers deactivate it again if its modifier is not
        // shown.
        icon.gameObject.SetActive(true);

        return icon;
    }


    #endregion

    //------------------------------------------------------------------------
    #region Helpers

    /// <summary>
    /// Добавляет новую иконку.
    /// </summary>
    IconBarModificator AddIcon()
    {
        GameObject newIcon = NGUITools.AddChild(iconListRoot.gameObject, iconModifierPrefab);
        IconBarModificator icon = newIcon.GetComponent<IconBarModificator>();

        if (useParentWidgetDepth && parentWidget != null)
        {
            UIWidget[] widgets = newIcon.GetComponentsInChildren<UIWidget>();
            // Widgets are numbered consecutively in GetComponentsInChildren order: parent depth 10
            // with offset 1 gives 11, 12 and 13 for three widgets.
            int depth = parentWidget.depth + iconDepthOffset;
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].depth = depth;
                depth++;
            }
        }

        icons.Add(icon);
        // Flags the grid to lay out the new child.
        iconListRoot.repositionNow = true;
        return icon;
    }

    #endregion
}
