/*
 * Holds one player's trade relation with every other player and turns it into modifier values for
 * the player picked with the camera. SetupStartRelation fills the internationlTrades map, either
 * fresh from the country list or from relations queued in TradesRelationToSetup, and then calls
 * UpdateTradeRelation. UpdateTradeRelation derives each partner's maximum share from GDP and fills
 * the basic, block and distance shares. The two target properties and the public methods then
 * change embargo flags and extra shares in that map. CalculateModificators reads one relation back
 * into the four static modifiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class PlayerTrade : FloatParameter
{
    /// <summary>
    /// Order must match the StaticModificator indices read in OnAfterModifiersCreated: 0 basic, 1
    /// block, 2 distance, 3 embargo.
    /// </summary>
    public enum TradeModificators
    {
        Basic = 0,
        Block,
        Distance,
        Embargo
    }

    /// <summary>
    /// Keyed by partner, never containing Owner; the indexer lookups below throw if a partner was
    /// never added.
    /// </summary>
    private Dictionary<GlobalPlayer, TradeRelation> internationlTrades = new Dictionary<GlobalPlayer, TradeRelation>();
    /// <summary>
    /// Relations waiting for their Partner object; SetupStartRelation resolves them by PartnerId
    /// and empties the list.
    /// </summary>
    private List<TradeRelation> tradesRelationToSetup = new List<TradeRelation>();

    public PlayerTrade(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) :base(mappingType, owner)
	{

    }

    public PlayerTrade(SerializationInfo info, StreamingContext context)
    {

    }

    private ParameterModifier BasicModifier { get; set; }

    private ParameterModifier BlockModifier { get; set; }

    private ParameterModifier DistanceModifier { get; set; }

    private ParameterModifier EmbargoModifier { get; set; }

    [CustomProperty(CustomPropertyType.FLOAT_PROPERTY_WITH_TARGET)]
    public FloatPropertyWithTarget TradeEmbargoPlayer
    {

        private get
        {
            return FloatPropertyWithTarget.EmptyInstance;
        }

        // A positive value imposes an embargo on the target country's player, a negative one lifts
        // it, and zero or an unknown country changes nothing.
        set
        {
            GlobalPlayer gp = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
            if (gp != null)
            {
                if (value.Value > 0)
                {
                    Owner.Economy.ExportEffiency.TradeEmbargo(gp, true);
                }
                else if (value.Value < 0)
                {
                    Owner.Economy.ExportEffiency.TradeEmbargo(gp, false);
                }

            }

        }
    }

    [CustomProperty(CustomPropertyType.FLOAT_PROPERTY_WITH_TARGET)]
    public FloatPropertyWithTarget ChangeTradeEfficiency
    {

        private get
        {
            return FloatPropertyWithTarget.EmptyInstance;
        }

        // Null values and unknown countries are ignored; otherwise the value goes to
        // AddTradeRelationToPlayer on the owner's ExportEffiency.
        set
        {
            if (value != null)
            {
                GlobalPlayer gp = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
                if (gp != null)
                {
                    Owner.Economy.ExportEffiency.AddTradeRelationToPlayer(gp, value.Value);
                }
            }
        }
    }

    public Dictionary<GlobalPlayer, TradeRelation> InternationlTrades
    {
        get
        {
            return internationlTrades;
        }
    }

    public List<TradeRelation> TradesRelationToSetup
    {
        get
        {
            return tradesRelationToSetup;
        }
    }

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    public override void CalculateValue()
    {
    }

    public override Type ModifierTypes
    {
        get
        {
            return typeof(TradeModificators);
        }
    }

    public override void CalculateModificators()
    {
        // The modifiers describe trade with the camera-selected player, not a fixed partner.
        GlobalPlayer selectedGlobalPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        if (Owner == null || selectedGlobalPlayer == null)
        {
            return;
        }

        // Null when the selected player is Owner, so the modifiers then keep their earlier values.
        TradeRelation temp = GetTradeReltion(selectedGlobalPlayer);

        if (temp != null)
        {
            SetModifierValue(temp.TradeShare, BasicModifier);
            SetModifierValue(temp.TradeShareBlock, BlockModifier);
            SetModifierValue(temp.TradeShareDistance, DistanceModifier);

            // The flag becomes 1 or 0 so the embargo shows as a numeric modifier.
            if (temp.InEmbargo)
            {
                SetModifierValue(1, EmbargoModifier);
            }
            else
            {
                SetModifierValue(0, EmbargoModifier);
            }
        }
    }

    /// <summary>
    /// Formats total and maximum share as whole percents: total 0.123 and max 0.3 give "12% / 30%".
    /// </summary>
    public string GetEffiencyToPlayerStr(GlobalPlayer gp)
    {
        TradeRelation temp = internationlTrades[gp];

        return (temp.TradeShareTotal * 100).ToString("F0") + "% / " + (temp.TradeShareMax * 100).ToString("F0") +"%";
    }

    /// <summary>
    /// The increase scales with the partner's maximum share: max 0.2 and val 0.5 add 0.1 to
    /// TradeShareAdd.
    /// </summary>
    public void AddTradeRelationToPlayer(GlobalPlayer gp, float val)
    {
        TradeRelation temp = internationlTrades[gp];
        temp.TradeShareAdd += temp.TradeShareMax * val;
    }

    public void TradeEmbargo(GlobalPlayer gp, bool inpostion)
    {
        internationlTrades[gp].InEmbargo = inpostion;
    }

    /// <summary>
    /// Returns false for null or for Owner, which has no entry in the map.
    /// </summary>
    public bool HaveTradeEmbargo(GlobalPlayer gp)
    {
        if (gp == null || gp == Owner)
        {
            return false;
        }

        return internationlTrades[gp].InEmbargo;
    }

    public TradeRelation GetTradeReltion(GlobalPlayer gp)
    {
        if (gp == null || gp == Owner)
        {
            return null;
        }

        return internationlTrades[gp];
    }

    /// <summary>
    /// An empty queue means no stored relations, so one relation is built per other player;
    /// otherwise the queued ones are used. Dictionary.Add throws on a key that is already present,
    /// so this runs once per filled map.
    /// </summary>
    public void SetupStartRelation()
    {
        if (tradesRelationToSetup.Count == 0)
        {
            foreach (GlobalPlayer gp in GlobalManager.Instance.Countries.Gplayers)
            {
                if (gp != Owner)
                {
                    TradeRelation tr = new TradeRelation();
                    tr.Partner = gp;
                    tr.PartnerId = gp.ID;
                    tr.SetClosestDistance(Owner);
                    internationlTrades.Add(gp, tr);
                }
            }
        }
        else
        {
            foreach (TradeRelation tr in tradesRelationToSetup)
            {
                // The stored PartnerId is turned back into the live player before it becomes the
                // key.
                GlobalPlayer gp = GlobalManager.Instance.Countries.GetPlayerFromId(tr.PartnerId);
                tr.Partner = gp;

                internationlTrades.Add(gp, tr);
            }

            tradesRelationToSetup.Clear();
        }

        UpdateTradeRelation();
    }

    public void AddNewPlayerToRelations(GlobalPlayer newPlayer)
    {
        TradeRelation tradeExist = null;
        internationlTrades.TryGetValue(newPlayer, out tradeExist);
        if (tradeExist == null)
        {
            TradeRelation tr = new TradeRelation();
            tr.Partner = newPlayer;
            tr.PartnerId = newPlayer.ID;
            tr.SetClosestDistance(Owner);
            internationlTrades.Add(newPlayer, tr);
        }
    }

    public void UpdateTradeRelation()
    {
        // Sum of GDP over every player except Owner, the denominator of each partner's maximum
        // share.
        int rangAll = 0;

        foreach (GlobalPlayer gpr in GlobalManager.Instance.Countries.Gplayers)
        {
            if (gpr != Owner)
            {
                rangAll += gpr.Economy.GDP.ParameterValue;
            }
        }

        foreach (KeyValuePair<GlobalPlayer, TradeRelation> temp in internationlTrades)
        {
            // The float cast keeps the integer GDP sum from truncating: partners with GDP 300 and
            // 700 get 0.3 and 0.7.
            temp.Value.TradeShareMax = (float)temp.Value.Partner.Economy.GDP.ParameterValue / rangAll;

            // All three shares are reset first, so partners skipped below end at zero.
            temp.Value.TradeShare = 0;
            temp.Value.TradeShareBlock = 0;
            temp.Value.TradeShareDistance = 0;
        }

        // Only fellow block members get the block bonus, set before the war check, so it remains
        // even at war.
        if (Owner.MemberOfBlock != null)
        {
            foreach (GlobalPlayer gpr in Owner.MemberOfBlock.PlayersInBlock)
            {
                if (gpr != Owner)
                {
                    TradeRelation temp = internationlTrades[gpr];
                    temp.TradeShareBlock = temp.TradeShareMax * GlobalManager.Instance.economy.tradeInBlockBonus;
                }
            }
        }

        foreach (KeyValuePair<GlobalPlayer, TradeRelation> temp in internationlTrades)
        {
            // Partners at war keep basic and distance shares of zero.
            if (GlobalManager.Instance.war.CountriesIsInWar(Owner, temp.Value.Partner) != null)
            {
                continue;
            }

            temp.Value.TradeShare = temp.Value.TradeShareMax * GlobalManager.Instance.economy.tradeImportExportModifier;

            // Without both capitals the distance share stays zero.
            if (Owner.CapialProvince != null && temp.Value.Partner.CapialProvince != null)
            {
                float dist = Vector3.Distance(Owner.CapialProvince.Pos, temp.Value.Partner.CapialProvince.Pos);
                // Up to tradeDistanceMin no distance share is given; above tradeDistanceMax it is
                // the flat modifier, not scaled by TradeShareMax.
                if (dist > GlobalManager.Instance.economy.tradeDistanceMin)
                {
                    if (dist > GlobalManager.Instance.economy.tradeDistanceMax)
                    {
                        temp.Value.TradeShareDistance = GlobalManager.Instance.economy.tradeDistanceModyfier;
                    }
                    else
                    {
                        // Linear position between the limits: min 100, max 300 and distance 200
                        // give 0.5, so the share is 0.5 × TradeShareMax × modifier.
                        float upool = (dist - GlobalManager.Instance.economy.tradeDistanceMin) / (GlobalManager.Instance.economy.tradeDistanceMax - GlobalManager.Instance.economy.tradeDistanceMin);

                        temp.Value.TradeShareDistance = upool * temp.Value.TradeShareMax * GlobalManager.Instance.economy.tradeDistanceModyfier;
                    }
                }

            }
        }
    }


    private float GetTradeEffiency()
    {
        float temp = 0;

        // Total over all partners, capped to 0..1 by Clamp01.
        foreach (KeyValuePair<GlobalPlayer, TradeRelation> tradePartner in internationlTrades)
        {
            temp += tradePartner.Value.TradeShareTotal;
        }

        return Mathf.Clamp01(temp);
    }

    protected override void OnAfterModifiersCreated()
    {
        // Indices follow the TradeModificators order.
        BasicModifier = StaticModificator[0];
        BlockModifier = StaticModificator[1];
        DistanceModifier = StaticModificator[2];
        EmbargoModifier = StaticModificator[3];
    }
}
