using UnityEngine;
using System.Runtime.Serialization;
using System;


[Serializable]
public class PlayerWarExhaustion : FloatParameter
{
    private const string DECREASE_MOD = "DECREASE_MOD";

    #region --SERIALIZABLE_FIELDS--

    /// <summary>
    /// Serialized field in serialization.
    /// </summary>
    [SerializeField]
    private float decreaseMod;

    #endregion


    /// <summary>
    /// Constructor with parameter mapping and owner.
    /// </summary>
    public PlayerWarExhaustion(ParameterProvider.ParameterMappingType propertyMapping, GlobalPlayer owner) : base(propertyMapping, owner)
    {
    }

    /// <summary>
    /// Serialization constructor.
    /// </summary>
    public PlayerWarExhaustion(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        DecreaseMod = info.GetSingle(DECREASE_MOD);
    }

    /// <summary>
    /// Gets or sets the decrease mod.
    /// </summary>
    /// <value>
    /// The decrease mod.
    /// </value>
    public float DecreaseMod
    {
        get { return decreaseMod; }
        set { decreaseMod = value; }
    }

    /// <summary>
    /// Gets the decrese value.
    /// </summary>
    /// <value>The decrese value.</value>
    public float DecreseValue
    {
        get
        {
            if (Owner != null && Owner.RunningWars.Count == 0)
            {
                return -1 * Mathf.Max(0, GlobalManager.Instance.war.warEuxhautionDecreasedPerMonth + DecreaseMod);
            }
            return 0;
        }
    }

    /// <summary>
    /// Applies the decrease value to the war exhaustion.
    /// </summary>
    public void DecreaseWarLoses()
    {

        if (ParameterValue > 0)
        {
            ParameterValue += DecreseValue;
        }
    }

    #region --SERIALIZATION--

    /// <summary>
    /// Gets the object data.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(DECREASE_MOD, DecreaseMod);
    }

    #endregion


    /// <summary>
    /// Loads the source values.
    /// </summary>
    /// <param name="playerSource">Player source.</param>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerWarExhaustion warExhaustion = playerSource.WarExhaustion;
        ParameterValue = warExhaustion.ParameterValue;
        DecreaseMod = warExhaustion.DecreaseMod;
    }

    /// <summary>
    /// Overridden notification method about value change.
    /// </summary>
    protected override void ParameterValueChanged()
    {
        base.ParameterValueChanged();

        if (Owner != null && Owner.IsHumanPlayer && AchievementsManagerInstance != null)
        {
            AchievementsManagerInstance.CheckAchievementsList(AchievementsManagerInstance.WarLosesLevelAchievements);
        }
    }


}
