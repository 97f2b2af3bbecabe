/*
 * Models one configurable nuclear attack, with inspector fields for probabilities, warmonger
 * curves, sprites and localization keys. Callers assign AttackerPlayer, TargetPlayer and
 * CurrentWar, then call StartPreparation, which checks warheads and permissions, deducts warheads
 * and registers this attack with the attacker's PlayerNuclearPotential. Each HandlePreparation
 * call counts DaysToActivation down; at zero, ActivateAttack rolls against GetSuccessProbability
 * and applies effects, environment damage, warmonger points and the target's last-attacked time,
 * then puts the attacker on cooldown. After a delay, a result window is shown if either side is
 * human; otherwise a popup notification is pushed. Subclasses override the warhead count,
 * probability, warmonger, effects and description text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class NuclearAttackBase : MonoBehaviour
{
	[SerializeField]
	string uniqueID ;
    
    [SerializeField]
    private string nuclearAttackNameKey;
    
    [SerializeField]
    private string nuclearAttackDescriptionKey;

    [SerializeField]
    private Sprite atomicExplosionSprite;

    [SerializeField]
    private Sprite nuclearAttackSprite;

	/// <summary>
	/// Fraction of BaseWarmongerAfterAttack added when the attacker belongs to the war's defending
	/// block; with 0.5 and a base of 5 this adds floor(2.5) = 2.
	/// </summary>
	[SerializeField]
	float playerIsDefenderInWarWarmongerModifier;

    [SerializeField]
    private string nuclearAttackAdditionalText = string.Empty;
   
    [SerializeField]
    private float deleayBeforeShowSuccessWindow = 2f;

    [SerializeField]
    private EffectDescription[] attackeEffects;
    
    [SerializeField]
    private EffectDescription[] targetEffects;
    
    /// <summary>
    /// Starting value for GetSuccessProbability, before attacker and defender modifiers are applied
    /// and the result is clamped.
    /// </summary>
    [Range(0f,1f)]
    [SerializeField]
    float baseSuccessProbability = 0.5f;
    
    [SerializeField]
	float warheadsPerUnitModifier = 0.05f;
	
    /// <summary>
    /// Every warmonger modifier below is a fraction of this value, converted by
    /// GetBaseWarmongerPercentage.
    /// </summary>
    [SerializeField]
	int baseWarmongerAfterAttack = 5;

    /// <summary>
    /// Copied into DaysToActivation by StartPreparation.
    /// </summary>
    [SerializeField]
    private int preparationTime = 5;
	
    /// <summary>
    /// Evaluated at the attacker's war exhaustion to give a fraction of the base warmonger.
    /// </summary>
    [SerializeField]
    private AnimationCurve warLosesWarmongerModifier = new AnimationCurve();

    /// <summary>
    /// Evaluated at the attacker's theatre progress to give a fraction of the base warmonger.
    /// </summary>
    [SerializeField]
    private AnimationCurve warProgressWarmongerModifier = new AnimationCurve();
    
    /// <summary>
    /// Evaluated at the time elapsed since the attacker itself was last nuked.
    /// </summary>
    [SerializeField]
    private AnimationCurve lastTimeNukedWarmongerModifier = new AnimationCurve();

    [SerializeField]
    private AnimationCurve aiSelectionWarmongerProbabilityDemocracy = new AnimationCurve();

    [SerializeField]
    private AnimationCurve aiSelectionWarmongerProbabilityAuthoritarianism = new AnimationCurve();

    [SerializeField]
    private AnimationCurve aiSelectionWarmongerProbabilityTotalitarianism = new AnimationCurve();

    [SerializeField]
    private AnimationCurve aiSelectionTheatreUnitsProbability = new AnimationCurve();

    /// <summary>
    /// Upper bound of the random roll in CheckAttackSuccess, matching the 0 to 1 probability range.
    /// </summary>
    private readonly float maxPercentage = 1f;
    
    /// <summary>
    /// Set by StartPreparation and decremented by HandlePreparation; the attack fires on the call
    /// that finds it at 0, so a value of 5 fires on the sixth call.
    /// </summary>
    public int DaysToActivation{get;set;}

    public GlobalPlayer AttackerPlayer{get;set;}

    public GlobalPlayer TargetPlayer{get;set;}
    
    public War CurrentWar{get;set;}
	 
	
    public string UniqueID 
    { 
           
		get{
			return uniqueID;
		}
            
    } 

    /// <summary>
    /// Required by StartPreparation, ActivateAttack and the warmonger calculations; any missing
    /// reference makes them do nothing or return 0.
    /// </summary>
    public bool IsEverythingSet 
    {
        get 
		{
            return AttackerPlayer != null && TargetPlayer != null && CurrentWar != null;
        }

    }

    public float BaseSuccessProbability 
    {
        get 
		{
            return baseSuccessProbability;
        }

    }

    public float WarheadsPerUnitModifier 
    {
        get 
		{
            return warheadsPerUnitModifier;
        }

    }

    public int BaseWarmongerAfterAttack 
    {
        get 
		{
            return baseWarmongerAfterAttack;
        }

    }


	public float PlayerIsDefenderInWarWarmongerModifier 
	{
		get 
		{
			return playerIsDefenderInWarWarmongerModifier;
		}
	}

    public AnimationCurve WarLosesWarmongerModifier 
    {
        get 
		{
            return warLosesWarmongerModifier;
        }

    }

    public AnimationCurve WarProgressWarmongerModifier 
    {
        get 
		{
            return warProgressWarmongerModifier;
        }

    }

    public AnimationCurve LastTimeNukedWarmongerModifier 
    {
        get 
		{
            return lastTimeNukedWarmongerModifier;
        }

    }

    public string NuclearAttackNameKey {
        get 
		{
            return nuclearAttackNameKey;
        }

    }

    public string NuclearAttackDescriptionKey 
    {
        get 
		{
            return nuclearAttackDescriptionKey;
        }

    }

    public Sprite AtomicExplosionSprite 
    {
        get 
		{
            return atomicExplosionSprite;
        }

    }

    public Sprite NuclearAttackSprite 
    {
        get 
		{
            return nuclearAttackSprite;
        }

    }

    public AnimationCurve AiSelectionWarmongerProbabilityDemocracy 
    {
        get 
		{
            return aiSelectionWarmongerProbabilityDemocracy;
        }

    }

    public AnimationCurve AiSelectionWarmongerProbabilityAuthoritarianism 
    {
        get 
		{
            return aiSelectionWarmongerProbabilityAuthoritarianism;
        }

    }

    public AnimationCurve AiSelectionWarmongerProbabilityTotalitarianism 
    {
        get 
		{
            return aiSelectionWarmongerProbabilityTotalitarianism;
        }

    }

    public AnimationCurve AiSelectionTheatreUnitsProbability 
    {
        get 
		{
            return aiSelectionTheatreUnitsProbability;
        }

    }

    public string NuclearAttackAdditionalText 
    {
        get 
		{
            return nuclearAttackAdditionalText;
        }

    }

    public int PreparationTime 
    {
        get 
        {
            return preparationTime;
        }
    }

    public EffectDescription[] AttackeEffects 
    {
        get 
		{
            return attackeEffects;
        }

    }

    public EffectDescription[] TargetEffects 
    {
        get 
		{
            return targetEffects;
        }

    }
	
	
    /// <summary>
    /// Recorded when preparation starts and multiplied by the per-warhead environmental damage on
    /// activation.
    /// </summary>
    public int WarheadsUsedToAttack 
    {
        get; 
		set;
    }

    /// <summary>
    /// Reused across activations: it is cleared before each roll, filled by HandleAttackEffects
    /// only on success, and the same list instance is handed to the result window or popup.
    /// </summary>
    private List<string> effectValues = new List<string>();
    
    private string attackName;
    
    public string AttackName 
    {
        get 
        {
            // The localized name is looked up once and cached, so a later language change does not
            // refresh it.
            if(attackName == null)
            {
                attackName = LanguageManager.Instance.GetValue(NuclearAttackNameKey);
            }

            return attackName;
        }

    }

    private string descriptionName;
    
    public string DescriptionName 
    {
        get 
        {
            // Cached on first access like AttackName.
            if (descriptionName == null)
            {
                descriptionName = LanguageManager.Instance.GetValue(NuclearAttackDescriptionKey);
            }

            return descriptionName;
        }

    }

    /// <summary>
    /// Nothing changes unless all four checks pass; on success, warheads are deducted now rather
    /// than at activation. The base GetWarheadsNumber returns 0, so the base class needs no
    /// warheads.
    /// </summary>
    public void StartPreparation()
    {
        PlayerNuclearPotential playerNuclearPotential = AttackerPlayer.NuclearPotential;
        int warheadsNumber = GetWarheadsNumber();
        int playerFreewarheads = playerNuclearPotential.WarheadsNumber;

        bool playerHasEnoughWarheads = playerFreewarheads >= warheadsNumber;
        bool playerCanAttack = playerNuclearPotential.NuclearManager.CheckIfPlayerCanAttack(AttackerPlayer, CurrentWar);

        if (IsEverythingSet && playerHasEnoughWarheads && playerCanAttack && playerNuclearPotential.IsNuclearAttackAvailableToUse())
        {
            WarheadsUsedToAttack = warheadsNumber;
            DaysToActivation = PreparationTime;
            playerNuclearPotential.RemoveWarheads(warheadsNumber);
            playerNuclearPotential.SetAttackPreparation(this);
        }
    }

    /// <summary>
    /// With DaysToActivation at 2, the calls go 2→1, 1→0, and then activation happens.
    /// </summary>
    public void HandlePreparation()
    {
        if (DaysToActivation == 0)
        {
            ActivateAttack();
        }
        else
        {
            DaysToActivation--;
        }
    }

    /// <summary>
    /// Uses the block leaders' potentials, not the players' own; e.g. 0.5 base + 0.2 attack - 0.3
    /// defence = 0.4, while 0.5 + 0.7 - 0 = 1.2 is clamped to 1.
    /// </summary>
    public virtual float GetSuccessProbability()
    {
        PlayerNuclearPotential targetPotential = GetPlayer(TargetPlayer).NuclearPotential;
        PlayerNuclearPotential attackerPotential = GetPlayer(AttackerPlayer).NuclearPotential;

        float targetProbability = targetPotential.DefenceProbabilityModifier;
        float attackerProbability = attackerPotential.AttackProbabilityModifier;
        float probability = BaseSuccessProbability + attackerProbability - targetProbability;
        probability = Mathf.Clamp(probability, 0f, 1f);

        return probability;
    }

    /// <summary>
    /// The base attack uses no warheads; subclasses supply the real count.
    /// </summary>
    public virtual int GetWarheadsNumber()
    {
        int warheads = 0;

        return warheads;
    }

    /// <summary>
    /// Starts from the base value and adds fractions of it; e.g. base 5, a defending attacker with
    /// modifier 0.5 (+2) and a war-losses curve value of -0.4 (floor(-2) = -2) gives 5. Progress
    /// and losses only count when the attacker is a defender or has been nuked before. A negative
    /// total is reported as 0.
    /// </summary>
    public virtual int GetWarmongerPoints()
    {
        if (!IsEverythingSet)
        {
            return 0;
        }

        int warmongerPoints = BaseWarmongerAfterAttack;
        // True when the attacker is in the defending leader's block, i.e. it is on the defending
        // side of this war.
        bool playerIsInDefense = CurrentWar.DefendersLider.PlayersInBlock.Contains(AttackerPlayer);    
        int lastTimeNuked = AttackerPlayer.NuclearPotential.LastTimeWhenAttacked;
        // A negative timestamp means the attacker has never been hit by a nuclear attack.
        bool anyOneNuked = lastTimeNuked >= 0;

        if(playerIsInDefense)
        {
            warmongerPoints += GetBaseWarmongerPercentage(PlayerIsDefenderInWarWarmongerModifier);
        }

        if (anyOneNuked)
        {
            int currentTime = GlobalManager.Instance.timer.GetCurentTime();
            int timeDifference = currentTime - lastTimeNuked;
            float value = LastTimeNukedWarmongerModifier.Evaluate(timeDifference);

            warmongerPoints += GetBaseWarmongerPercentage(value);
        }

        if (playerIsInDefense || anyOneNuked)
        {
            warmongerPoints += GetAdditionalWarmongerForWarLoses();
            warmongerPoints += GetAdditionalWarmongerForWarProgress();
        }

        return warmongerPoints > 0 ? warmongerPoints : 0;
    }

    /// <summary>
    /// Called only after a successful roll; the base version adds just the localized additional
    /// text, and subclasses may add their own entries to the same list.
    /// </summary>
    protected virtual void HandleAttackEffects(float probability,List<string> additionalText)
    {
        additionalText.Add(LanguageManager.Instance.GetValue(NuclearAttackAdditionalText));
    }
    
    public virtual string GetDescriptionText()
    {
        return string.Empty;
    }

    /// <summary>
    /// Returns 0 when the war, its theatre or the attacker's participator entry is missing.
    /// </summary>
    protected int GetAdditionalWarmongerForWarProgress()
    {
        if(!IsEverythingSet)
        {
            return 0;
        }

        TheatreOfWar theatre = CurrentWar.Theatre;
        
        if( theatre == null)
        {
            return 0;
        }

        TheatreParticipator player = theatre.GetParticipator(AttackerPlayer);
        
        if(player == null)
        {
            return 0;
        }

        float progress = theatre.GetProgressForParticipator(player);
        float percentageModifier = WarProgressWarmongerModifier.Evaluate(progress);

        return GetBaseWarmongerPercentage(percentageModifier);
    }

    protected int GetAdditionalWarmongerForWarLoses()
    {
        // War exhaustion is cast through FloatParameter's conversion to get a plain float for the
        // curve.
        float warExhaustion = (float)(FloatParameter)AttackerPlayer.WarExhaustion;
        float percentage = WarLosesWarmongerModifier.Evaluate(warExhaustion);

        return GetBaseWarmongerPercentage(percentage);
    }

    /// <summary>
    /// Floors rather than truncates: 0.3 × 5 = 1.5 gives 1, but -0.3 × 5 = -1.5 gives -2.
    /// </summary>
    protected int GetBaseWarmongerPercentage(float percentage)
    {
        return Mathf.FloorToInt(percentage * BaseWarmongerAfterAttack);
    }

    private bool CheckAttackSuccess(float probability)
    {
        float randomChance = UnityEngine.Random.Range(0f, maxPercentage);
        // Strict comparison, so a probability of 0 never succeeds.
        bool attackSucceeded = randomChance < probability;

        return attackSucceeded;
    }

    /// <summary>
    /// If the setup is incomplete or the attacker is still on cooldown, nothing is cleared and
    /// DaysToActivation stays at 0, so every later HandlePreparation call tries again.
    /// </summary>
    private void ActivateAttack()
    {
        PlayerNuclearPotential playerNuclearPotential = AttackerPlayer.NuclearPotential;

        if (IsEverythingSet && playerNuclearPotential.CurrentAttackCooldown <= 0)
        {
            float probability = GetSuccessProbability();
            bool attackSucceeded = CheckAttackSuccess(probability);

            effectValues.Clear();

            if (attackSucceeded)
            {
                HandleAttackEffects(probability, effectValues);
                
                if(AttackerPlayer != null 
                    && AttackerPlayer.IsHumanPlayer 
                    && AchievementsManager.Instance != null)
                {
                    AchievementsManager instance = AchievementsManager.Instance;
                    instance.CheckAchievement(instance.SuccessfulNuclearAttack);
                }
            }

            // The explosion effect appears on the target's capital whether or not the roll
            // succeeded.
            if (TargetPlayer.CapialProvince != null)
            {
                ParticleManager.Instance.SpawnEffect(ParticleManager.EffectType.Nuke,TargetPlayer.CapialProvince.Pos);
            }

            NuclearWarheadsManager nuclearManager = playerNuclearPotential.NuclearManager;
            
            float maxEnvironment = nuclearManager.MaxDamagePerAttack;
            // e.g. 0.1 per warhead × 30 warheads = 3, clamped to a max of 2 gives 2.
            float environmentDamage = Mathf.Clamp(nuclearManager.EnvironmentalDamagePerWarhead * WarheadsUsedToAttack, 0f, maxEnvironment);
            int warmonger = GetWarmongerPoints();

            GlobalManager.Instance.CurrentEnvironment.CurrentEnvironmentDamage += environmentDamage;
            // This timestamp is what GetWarmongerPoints reads when this target later attacks
            // someone.
            TargetPlayer.NuclearPotential.LastTimeWhenAttacked = GlobalManager.Instance.timer.GetCurentTime();
            AttackerPlayer.BadBoy.ParameterValue += warmonger;
            // Values are passed in now, so the window shows this activation's numbers even though
            // it appears later.
            StartCoroutine(ShowNuclearAttackWindowAfterWhile(attackSucceeded, warmonger, environmentDamage));
            // Cooldown is set and the pending preparation is cleared only after a real activation.
            playerNuclearPotential.SetPotentialOnCooldown();
            playerNuclearPotential.ClearAttackPreparation();
        }
    }

    private IEnumerator ShowNuclearAttackWindowAfterWhile(bool wasSuccessful, int warmonger, float environmentDamage)
    {
        yield return new WaitForSeconds(deleayBeforeShowSuccessWindow);
        ShowNuclearAttackWindow( wasSuccessful,  warmonger,  environmentDamage);
    }

    /// <summary>
    /// A human on either side gets the result window immediately; battles between AI players only
    /// produce a queued notification.
    /// </summary>
    private void ShowNuclearAttackWindow(bool wasSuccessful,int warmonger,float environmentDamage)
    {
        GlobalPlayer defenderPlayer = TargetPlayer;
        GlobalPlayer attackerPlayer = AttackerPlayer;

        if (attackerPlayer.IsHumanPlayer || defenderPlayer.IsHumanPlayer)
        {
            UnityUiRoot.Instance.NuclearAttackResultWindow.ShowWindow(attackerPlayer, defenderPlayer, warmonger, environmentDamage, this, wasSuccessful, effectValues);
        }
        else
        {
            NuclearAttackPopup popup = new NuclearAttackPopup(AttackerPlayer, TargetPlayer, warmonger, environmentDamage, this, wasSuccessful, effectValues); 
            GlobalManager.Instance.notificationCenter.PushNotification(new PopupNotification(popup, GameNotificationCategory.POPUPS));
        }
    }

  
    /// <summary>
    /// Plain data holder carrying one attack's outcome into the notification system.
    /// </summary>
    public class NuclearAttackPopup
    {
        public GlobalPlayer attacker;
        public GlobalPlayer defender;
        public int warmonger;
        public float enviroment;
        public NuclearAttackBase nuclearAttack;
        public bool attackWasSuccessful;
        public List<string> effectsValues;

        public NuclearAttackPopup(GlobalPlayer attack,GlobalPlayer target,int attackerWarmonger,float environmentDamage,NuclearAttackBase nuclear,bool wasSuccessful,List<string> effects)
        {
            attacker = attack;
            defender = target;
            warmonger = attackerWarmonger;
            enviroment = environmentDamage;
            nuclearAttack = nuclear;
            attackWasSuccessful = wasSuccessful;
            effectsValues = effects;
        }
    }

    /// <summary>
    /// Returns a localization key, not the translated text.
    /// </summary>
    private string GetPopupText(bool isSuccess)
    {
        NuclearWarheadsManager nuclearManager = AttackerPlayer.NuclearPotential.NuclearManager;
        string popupText = isSuccess ? nuclearManager.AttackSuccessKey : nuclearManager.AttackFailKey;

        return popupText;
    }

    private void ShowPopup(string text, string attackerLoses, string opponentLosesText, string attackName, string countryId)
    {
        LanguageManager languageManager = LanguageManager.Instance;
        string descriptionText = languageManager.GetValue(text);
        string countryName = languageManager.GetValue(countryId);
        string attackingCountry = languageManager.GetValue(AttackerPlayer.Country.id);
        string attackNameForLanguage = languageManager.GetValue(attackName);

        // The localized template receives {0} the attack name, {1} the localized countryId and {2}
        // the attacker's country name; the loss texts are then appended, separated by spaces.
        descriptionText = string.Format(descriptionText, attackNameForLanguage, countryName, attackingCountry);
        descriptionText = string.Format("{0} {1} {2}", descriptionText, attackerLoses, opponentLosesText);

        bool playerIsAttacker = AttackerPlayer.IsHumanPlayer;
        bool playerIsTarget = TargetPlayer.IsHumanPlayer;

              
        // Same split as ShowNuclearAttackWindow: immediate OK popup for humans, queued
        // notification otherwise.
        if(playerIsAttacker || playerIsTarget)
        {
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, attackNameForLanguage, descriptionText, UiPopupSetupManager.PopupType.nukeThem);
        }
        else
        {

            UiWindowsManager.PopupDescription description = new UiWindowsManager.PopupDescription(attackNameForLanguage, descriptionText,null, null, false, true, null, UiPopupSetupManager.PopupType.nukeThem);
            GlobalManager.Instance.notificationCenter.PushNotification(new PopupNotification(description, GameNotificationCategory.POPUPS));
        }
    }

    /// <summary>
    /// Returns Block leader, if player is NOT member of block returns player;
    /// </summary>
    public GlobalPlayer GetPlayer(GlobalPlayer player)
    {
        Block block = player.MemberOfBlock;

        return block == null ? player : block.Leader;
    }

    /// <summary>
    /// Serializable so the effect arrays can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class EffectDescription
    {
        public string nameKey;
        public Sprite icon;
    }


}
