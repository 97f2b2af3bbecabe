/*
 * Builds and refreshes the panel for one nuclear-attack opponent: its flag and localized title,
 * one view per available attack, and a nested tree of requirement conditions. Assigning
 * NuclearOpponent drives everything: it subscribes to the opponent's army, warhead and theatre
 * events, creates the attack views and condition views, and then redraws. Army and warhead changes
 * refresh the attack views. Theatre progress re-evaluates the conditions and shows the attacks
 * area only while they are met.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearAttackOpponentView : MonoBehaviour
{
    [SerializeField] private Image opponentFlag;
    [SerializeField] private Text opponentName;
    [SerializeField] private GameObject requirementsObject;
    [SerializeField] private GameObject attacksViewObject;
    [SerializeField] private UiNuclearAttackType attackTypePrefab;
    [SerializeField] private UiNuclearAttackConditionContainerView conditionContainerPrefab;
    [SerializeField] private UiNuclearAttackConditionView conditionPrefab;
    [SerializeField] private UiNuclearConditionConnection nuclearConditionConnectionPrefab;

    /// <summary>
    /// Maps each connection type to the sprite drawn between two sibling conditions;
    /// CreateConnectionText uses the first entry whose type matches.
    /// </summary>
    [SerializeField] private List<ConnectionIcon> conditionConnectionIconsList = new List<ConnectionIcon>();

    private TheatreParticipator opponentParticipator;
    private NuclearAttackOpponent nuclearOpponent;
    /// <summary>
    /// The localized prefix goes in slot 0 and the country name in slot 1, separated by one space.
    /// </summary>
    private const string countryNameFormat = "{0} {1}";

    [SerializeField] private string nuclearAttackAgainstKey = "NUCLEAR_ATTACK_AGAINST";
    public GlobalPlayer Opponent { get; private set; }

	public TheatreParticipator OpponentParticipator
    {
        get { return opponentParticipator; }
        // Handlers are removed from the previous participator before the swap, so reassigning does
        // not leave stale or doubled subscriptions. Opponent is then overwritten with this
        // participator's player.
        private set
        {
            if(opponentParticipator != null)
            {
                opponentParticipator.CurrentArmy.OnTheatreUnitsChange -= OnUnitsInTheatreChanged;
                opponentParticipator.Opponent.Player.NuclearPotential.OnWarheadsNumberChanged -= OnWarheadsNumberChanged;
                opponentParticipator.CurrentTheatre.OnProgressChange -= OnProgressChange;
            }
            opponentParticipator = value;
            opponentParticipator.CurrentArmy.OnTheatreUnitsChange += OnUnitsInTheatreChanged;
            opponentParticipator.Opponent.Player.NuclearPotential.OnWarheadsNumberChanged += OnWarheadsNumberChanged;
            opponentParticipator.CurrentTheatre.OnProgressChange += OnProgressChange;
        
            Opponent = opponentParticipator.Player;   
        }
    }

    public NuclearAttackOpponent NuclearOpponent
    {
        get { return nuclearOpponent; }
        // Setting this loads the opponent and then redraws, so the header and attacks reflect the
        // new data at once.
        set
        {
            nuclearOpponent = value;
            LoadOpponent();
            RefreshView();
        }
    }

    public List<UiNuclearAttackType> AttackViews { get; set; }
    private List<GameObject> ConditionObjectsList { get; set; }

    public void RefreshView()
    {
        // Without an opponent the header is left as it was, but the attack views are still
        // refreshed.
        if (Opponent != null)
        {
            var country = Opponent.Country;
            opponentFlag.sprite = country.flagSprite;
            var languageManager = LanguageManager.Instance;
            var localizedKey = languageManager.GetValue(nuclearAttackAgainstKey);
            var countryName = country.interialName;
            opponentName.text = string.Format(countryNameFormat, localizedKey, countryName);
        }
        UpdateAttacks();
    }

    public void UpdateGuiElements()
    {
        // Skipped while the panel or any of its parents is inactive.
        if (gameObject.activeInHierarchy)
        {
            UpdateAttacks();
        }
    }

    public void UpdateAttacks()
    {
        // Runs backwards so RemoveAt does not shift entries not yet visited; entries that compare
        // equal to null (including destroyed Unity objects) are dropped and the rest redraw
        // themselves.
        for (int typeIndex = AttackViews.Count - 1; typeIndex >= 0; typeIndex--)
        {
            var currentTypeView = AttackViews[typeIndex];
            if(currentTypeView == null)
            {
                AttackViews.RemoveAt(typeIndex);
            }
            else
            {
                currentTypeView.UpdateView();
            }
        }
    }

    /// <summary>
    /// Appends one view per attack to the existing list without removing earlier ones. Scale is
    /// reset to one after reparenting, so the prefab is not distorted by the container's scale.
    /// </summary>
    public void AddAttacks(List<NuclearAttackBase> availableAttacks)
    {
        var originalScale = Vector3.one;
        foreach (var attack in availableAttacks)
        {
            var newAttackTypeView = Instantiate(attackTypePrefab);
            newAttackTypeView.transform.SetParent(attacksViewObject.transform);
            newAttackTypeView.transform.localScale = originalScale;
            newAttackTypeView.CurrentAttack = attack;
            AttackViews.Add(newAttackTypeView);
        }
    }

    private void LoadOpponent()
    {
        // Order matters: the participator's events are hooked before views are built, and
        // OnProgressChange runs last to set the attacks area's first visibility.
        if (NuclearOpponent != null && NuclearOpponent.Opponent != null)
        {
            Opponent = NuclearOpponent.Opponent;
            OpponentParticipator = NuclearOpponent.OpponentParticipator;
            AddAttacks(NuclearOpponent.AvailableAttacks);
            UpdateConditionViews();
            OnProgressChange();
        }
    }

    public void UpdateConditionViews()
    {
        if (NuclearOpponent == null)
        {
            return;
        }
        var conditionContainer = NuclearOpponent.CurrentConditions;
        if (conditionContainer == null)
        {
            requirementsObject.SetActive(false);
            return;
        }
        requirementsObject.SetActive(true);
        // Only top-level bracket views are tracked here; nested views and connectors are their
        // children and are destroyed along with them.
        if (ConditionObjectsList == null)
        {
            ConditionObjectsList = new List<GameObject>();
        }
        else
        {
            for (int conditionIndex = ConditionObjectsList.Count - 1; conditionIndex >= 0; conditionIndex--)
            {
                var conditionObject = ConditionObjectsList[conditionIndex];
                if (conditionObject != null)
                {
                    Destroy(conditionObject);
                }
                ConditionObjectsList.RemoveAt(conditionIndex);
            }
        }
        var conditionList = conditionContainer.ConditionsList;
        requirementsObject.SetActive(conditionList != null && conditionList.Count > 0);
        // The stack holds the currently open bracket containers, with the innermost on top. For
        // the sequence "[", A, "[", B, C, "]", "]", the first bracket goes under
        // requirementsObject, A and the inner bracket go under it, B and C go under the inner
        // bracket, and each "]" pops one level.
        var parentingStack = new Stack<UiNuclearAttackConditionContainerView>();
        for (int conditionIndex = 0; conditionIndex < conditionList.Count; conditionIndex++)
        {
            var currentCondition = conditionList[conditionIndex];
            NuclearAttackCondition previousCondition = null;
            UiNuclearAttackConditionContainerView parent = null;
            if(parentingStack.Count > 0)
            {
                parent = parentingStack.Peek();
            }
            if (conditionIndex > 0)
            {
                previousCondition = conditionList[conditionIndex - 1];
            }
            // A top-level bracket has no background and no connector; a nested bracket gets a
            // background and may get a connector to its previous sibling.
            if (currentCondition.IsBeginBracket)
            {
                var newBracketView = Instantiate(conditionContainerPrefab);
                if(parent == null)
                {
                    newBracketView.transform.SetParent(requirementsObject.transform);
                    ConditionObjectsList.Add(newBracketView.gameObject);
                    newBracketView.BackgroundImage.enabled = false;
                }
                else
                {
                    CreateConnectionText(currentCondition, previousCondition, parent);
                    newBracketView.transform.SetParent(parent.transform);
                    newBracketView.BackgroundImage.enabled = true;
                }
                newBracketView.transform.localScale = Vector3.one;
                newBracketView.CurrentCondition = currentCondition;
                parentingStack.Push(newBracketView);
            }
            else if (parent != null)
            {
                if (currentCondition.IsEndBracket)
                {
                    parentingStack.Pop();
                }
                else if(!currentCondition.IsBracket)
                {
                    CreateConnectionText(currentCondition, previousCondition, parent);
                    var newConditionView = Instantiate(conditionPrefab);
                    newConditionView.transform.SetParent(parent.transform);
                    newConditionView.transform.localScale = Vector3.one;
                    newConditionView.CurrentCondition = currentCondition;
                }
            }
        }
    }

    /// <summary>
    /// Adds a connector icon to the container before the next element, unless that element is the
    /// first in its bracket. In "[", A, B, the pair "[" then A adds nothing, while the pair A then
    /// B adds B's ConnectionWithPrevious icon. A closing bracket counts as a previous sibling, so
    /// an element following a nested group still gets a connector.
    /// </summary>
    private void CreateConnectionText(NuclearAttackCondition currentCondition, 
                                      NuclearAttackCondition previousCondition, 
                                      UiNuclearAttackConditionContainerView currentContainer)
    {
        if (previousCondition != null && !previousCondition.IsBeginBracket)
        {
            var connectionView = Instantiate(nuclearConditionConnectionPrefab);
            var connectionIcon = conditionConnectionIconsList.Find(obj => obj.ConditionType == currentCondition.ConnectionWithPrevious);
            // When the list has no entry for this type, the connector is still created, but
            // without a sprite.
            connectionView.CurrentImage.sprite = connectionIcon != null ? connectionIcon.IconToUse : null;
            connectionView.transform.SetParent(currentContainer.transform);
            connectionView.transform.localScale = Vector3.one;
        }
    }

    private void Awake()
    {
        // Created here so the list exists before AddAttacks or UpdateAttacks runs.
        AttackViews = new List<UiNuclearAttackType>();
    }

    private void OnDestroy()
    {
        if(OpponentParticipator != null)
        {
            OpponentParticipator.CurrentArmy.OnTheatreUnitsChange -= OnUnitsInTheatreChanged;
            // The warheads handler is removed only when the opponent and its player are still
            // present.
            if (OpponentParticipator.Opponent != null && OpponentParticipator.Opponent.Player != null)
            {
                opponentParticipator.Opponent.Player.NuclearPotential.OnWarheadsNumberChanged -= OnWarheadsNumberChanged;
            }
            OpponentParticipator.CurrentTheatre.OnProgressChange -= OnProgressChange;
        }
    }

    private void OnProgressChange()
    {
        var player = GlobalManager.Instance.Player;
        var warheadsManager = GlobalManager.Instance.WarheadsManager;

        // The conditions are recalculated before the fulfilled flag is read. SetActive is called
        // only when the visibility actually changes.
        NuclearOpponent.RecalculateConditions();
        var triggerConditions = NuclearOpponent.ConditionsFullfiled;
        if(attacksViewObject.activeSelf != triggerConditions)
        {
            attacksViewObject.SetActive(triggerConditions);
        }
    }

    /// <summary>
    /// Army and warhead changes both do the same thing: they redraw every attack view, and the
    /// count passed in is ignored.
    /// </summary>
    private void OnUnitsInTheatreChanged(int numberOfUnits)
    {
        UpdateAttacks();
    }

    private void OnWarheadsNumberChanged(int numberOfWarheads)
    {
        UpdateAttacks();
    }

    /// <summary>
    /// Serializable so that its pairs can be edited in the inspector list above; both values are
    /// read-only at runtime.
    /// </summary>
    [Serializable]
    public class ConnectionIcon
    {
        [SerializeField] private NuclearAttackCondition.ConnectionType conditionType;
        [SerializeField] private Sprite iconToUse;

        public NuclearAttackCondition.ConnectionType ConditionType
        {
            get
            {
                return conditionType;
            }
        }

        public Sprite IconToUse
        {
            get
            {
                return iconToUse;
            }
        }
    }
}
