/*
 * Models a player's relations as a float parameter and exposes them to the effect and condition
 * system. Effects act by assigning to setter-driven properties, which look up a target country
 * through GlobalManager and push changes to the relation manager, the block manager or another
 * player's world-wide relation offset. CalculateModificators fills seventeen static modifiers from
 * the RelationMod that the relation manager holds for the owner and the player picked by the
 * camera selector. CanShowModificatorIcons decides per effect name whether a dynamic modifier's
 * icon appears. The condition methods answer relation, embargo and block-membership queries about
 * a country given by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerRelation : FloatParameter
{
    /// <summary>
    /// Each string equals the name of a property or method in this class; the relation-changing
    /// ones are also compared with ParameterToModify in CanShowModificatorIcons.
    /// </summary>
    public const string ADD_RELATION_EFFECT = "AddPlayerRelation";
    public const string ADD_RELATION_IN_BLOCK = "AddBlockRelation";
    public const string ADD_RELATION_IN_BLOCK_TO_COUNTRY = "AddBlockRelationInCountry";
    public const string ADD_RELATION_ALL_WORLD = "RelationModifierWithAll";
    public const string ADD_RELATION_ALL_WORLD_TO_COUNTRY = "RelationModifierWithAllToCountry";
    public const string RELATIONS_WITH_COUNTRY = "RelationsWithCountry";
    public const string HAVE_EMBARGO_WITH_COUNTRY = "HaveEmbargoWithCountry";
    public const string IS_PLAYER_IN_OUR_BLOCK = "IsPlayerInOurBlock";
    public const string ADD_RELATION_BLOCK_SPY = "AddSpyOperationBlockRelationInCountry";

    /// <summary>
    /// Accumulated world-wide relation offset; RelationModifierWithAllToCountry setters on other
    /// players' relation objects add to it.
    /// </summary>
    [SerializeField]
    private float relationModifierWithAll = 0;

    public PlayerRelation(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner) {}

    private ParameterModifier BaseModifier {get; set;}
    private ParameterModifier SameCultureModifier {get; set;}
    private ParameterModifier SameCivilizationModifier {get; set;}
    private ParameterModifier HaveCoreProvinceModifier {get; set;}
    private ParameterModifier EnemyFriendModifier {get; set;}
    private ParameterModifier PoliticSystemModifier {get; set;}
    private ParameterModifier HightMilitarismModifier {get; set;}
    private ParameterModifier InBlockModifier {get; set;}
    private ParameterModifier TradeModifier {get; set;}
    private ParameterModifier WarModifier {get; set;}
    private ParameterModifier AlianceModifier {get; set;}
    private ParameterModifier BadBoyModifier {get; set;}
    private ParameterModifier BetweenBlockLeadersModifier {get; set;}
    private ParameterModifier ToCountryLiberatorModifier {get; set;}
    private ParameterModifier HistoricalRelationModifier {get; set;}
    private ParameterModifier ToLiberatedCountryOldOwnerModifier {get; set;}
    private ParameterModifier StockExchangeModifier {get; set;}
    private ParameterModifier BlockSpyOperationModifier {get; set;}

    public override Type ModifierTypes
    {
        get
        {
            return typeof(RelationModificators);
        }
    }

    public float RelationModifierWithAll
    {
        get { return relationModifierWithAll; }
        set {relationModifierWithAll = value;}
    }

    /// <summary>
    /// The getter always returns the shared empty instance. Assigning adds value.Value to the
    /// RelationModifierWithAll of the player owning country value.TargetId, so it changes that
    /// other player's field, not this one's; an unknown id does nothing.
    /// </summary>
    public FloatPropertyWithTarget RelationModifierWithAllToCountry
    {
        get{ return FloatPropertyWithTarget.EmptyInstance; }
        set
        { 
            GlobalManager manager = GlobalManager.Instance;
            GlobalPlayer pl = manager.Countries.GetPlayerFromCountryId(value.TargetId);

            if (pl != null) 
                pl.RelationModificators.RelationModifierWithAll += value.Value;
        }
    }

    /// <summary>
    /// Assigning passes value.Value to RelationManager.AddPlayerRelation for the owner and the
    /// target country's player; an unknown country id is ignored.
    /// </summary>
    [NeutralizeParameter]
    public FloatPropertyWithTarget AddPlayerRelation
    {
        private get{ return FloatPropertyWithTarget.EmptyInstance; }
        set
        {
            GlobalManager manager = GlobalManager.Instance;
            GlobalPlayer pl = manager.Countries.GetPlayerFromCountryId(value.TargetId);

            if (pl != null)
                manager.relations.AddPlayerRelation(Owner, pl, value.Value);
        }
    }

    /// <summary>
    /// Assigning applies value across the owner's whole block through
    /// RecalculateRelationInWholeBlock with false as its last argument; nothing happens when the
    /// owner belongs to no block.
    /// </summary>
    [NeutralizeParameter]
    public float AddBlockRelation
    {
        private get{ return 0; }
        set
        {
            Block block = Owner.MemberOfBlock;
            if (block != null)
            {
                RelationManager manager = GlobalManager.Instance.relations;
                GlobalManager.Instance.blocks.RecalculateRelationInWholeBlock(block, value, false);
            }
        }
    }

    /// <summary>
    /// Same as AddBlockRelation, but the block is the one the target country's player belongs to;
    /// skipped when that player is unknown or in no block.
    /// </summary>
    [NeutralizeParameter]
    public FloatPropertyWithTarget AddBlockRelationInCountry
    {
        private get{ return FloatPropertyWithTarget.EmptyInstance; }
        set
        {
            GlobalManager manager = GlobalManager.Instance;
            GlobalPlayer pl = manager.Countries.GetPlayerFromCountryId(value.TargetId);
            if (value != null && pl != null && pl.MemberOfBlock != null)
            {                
                RelationManager relManager = GlobalManager.Instance.relations;
                GlobalManager.Instance.blocks.RecalculateRelationInWholeBlock(pl.MemberOfBlock, value.Value, false);
            }
        }
    }

    /// <summary>
    /// Like AddBlockRelationInCountry, but it calls the block manager's spy variant,
    /// RecalculateRelationInWholeBlockSpy.
    /// </summary>
    [NeutralizeParameter]
    public FloatPropertyWithTarget AddSpyOperationBlockRelationInCountry
    {
        private get {return FloatPropertyWithTarget.EmptyInstance;}
        set
        {
            GlobalManager manager = GlobalManager.Instance;
            GlobalPlayer pl = manager.Countries.GetPlayerFromCountryId(value.TargetId);
            if (value != null && pl != null && pl.MemberOfBlock != null)
            {                
                RelationManager relManager = GlobalManager.Instance.relations;
                GlobalManager.Instance.blocks.RecalculateRelationInWholeBlockSpy(pl.MemberOfBlock, value.Value, false);
            }
        }
    }

    /////////////////////////////
	/// Modyfikatory i efekty ///
	/////////////////////////////

    public override bool CanShowModificatorIcons(ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
    {
        // Starts visible; effect names not handled below keep this default unless the final check
        // hides them.
        bool canShow = true;
        string parameter = dynamicMod.CurrEffect.ParameterToModify;

        if (parameter == ADD_RELATION_EFFECT)
        {
            // A direct relation effect shows only when its other player is the selected player; a
            // missing other player hides it.
            if (dynamicMod.OtherPlayer != null && dynamicMod.OtherPlayer != selectedPlayer ||
                dynamicMod.OtherPlayer == null
                )
                canShow = false;
        }
        else if (parameter == ADD_RELATION_IN_BLOCK || parameter == ADD_RELATION_IN_BLOCK_TO_COUNTRY || parameter == ADD_RELATION_BLOCK_SPY)
        {
            // Block effects start hidden and show only if the block chosen here contains
            // GlobalManager.Instance.Player. AddBlockRelationInCountry takes the other player's
            // block. The spy effect, and AddBlockRelation aimed at its own owner, take the base
            // parameter owner's block. AddBlockRelation with ToOtherPlayer set finds no block and
            // stays hidden.
            canShow = false;
            Block block = null;
            if (dynamicMod.CurrEffect.ToOtherPlayer || parameter == ADD_RELATION_IN_BLOCK_TO_COUNTRY || parameter == ADD_RELATION_BLOCK_SPY)
            {
                if (parameter == ADD_RELATION_IN_BLOCK_TO_COUNTRY)
                {
                    if (dynamicMod.OtherPlayer != null)
                        block = dynamicMod.OtherPlayer.MemberOfBlock;
                }
                else if (parameter == ADD_RELATION_BLOCK_SPY)
                {
                    block = dynamicMod.BaseParameterOwner.Owner.MemberOfBlock;
                }
            }
            else
            {
                block = dynamicMod.BaseParameterOwner.Owner.MemberOfBlock;
            }
            if (block != null && block.IsPlayerInBlock(GlobalManager.Instance.Player))
            {
                canShow = true;
            }
        }
        else if (parameter == ADD_RELATION_ALL_WORLD)
        {
            canShow = true;
        }
        else if (parameter == ADD_RELATION_ALL_WORLD_TO_COUNTRY)
        {
            canShow = true;
        }

        // Overrides every case above: nothing is shown while the selected player is
        // GlobalManager.Instance.Player.
        if (selectedPlayer == GlobalManager.Instance.Player)
            canShow = false;

        return canShow;
    }

    public override void ApplyEffect(EffectValue effect, float vaule, int elementType)
    {

    }

    /// <summary>
    /// Values are computed toward the player picked by the camera selector, so they change with the
    /// selection. With no owner or no selection nothing is updated, and a missing RelationMod
    /// leaves every modifier at its previous value.
    /// </summary>
    public override void CalculateModificators()
    {
        GlobalPlayer player = GlobalManager.Instance.camSelector.SelectedPlayer;

        if (Owner == null || player == null)
            return;

        RelationManager manager = GlobalManager.Instance.relations;
        RelationMod mods = manager.GetRelationClass(Owner.ID, player.ID);

        if (mods != null)
        {
            SetModifierValue(50, BaseModifier) ; //Costans relation mod
            SetModifierValue(mods.SameCultureMod, SameCultureModifier);
            SetModifierValue(mods.SameCivilMod, SameCivilizationModifier);
            SetModifierValue(mods.CoreToProvinceMod, HaveCoreProvinceModifier);
            SetModifierValue(mods.EnemyFriendMod, EnemyFriendModifier);
            SetModifierValue(mods.DemocracyToOtherMod, PoliticSystemModifier);
            SetModifierValue(mods.HightMilitarismMod, HightMilitarismModifier);
            SetModifierValue(mods.RelationBlock, InBlockModifier);
            SetModifierValue(mods.TradeRelationMod, TradeModifier);
            SetModifierValue(mods.InWarMod, WarModifier);
            SetModifierValue(mods.AlianceAtWarMod, AlianceModifier);
            SetModifierValue(mods.HightBadBoyMod, BadBoyModifier);
            SetModifierValue(mods.BetweenBlockLeadersMod, BetweenBlockLeadersModifier);
            SetModifierValue(mods.ToCountryLiberator, ToCountryLiberatorModifier);
            SetModifierValue(mods.HistoricEnemyFriend, HistoricalRelationModifier);
            SetModifierValue(mods.ToLiberatedCountryOldOwner, ToLiberatedCountryOldOwnerModifier);
            SetModifierValue(mods.StockExchangeMod, StockExchangeModifier);
        }
    }

    [ConditionDescription(false, true, true, false)]
    public float RelationsWithCountry(string playerId, float relations, bool boolValue)
    {
        // Returns the relation between the owner and the player of country playerId, or -100 when
        // no player owns that id.
        float playerRelation = -100;

        GlobalManager manager = GlobalManager.Instance;
        GlobalPlayer otherPlayer = manager.Countries.GetPlayerFromCountryId(playerId);
        if (otherPlayer != null)
        {
            playerRelation = manager.relations.GetPlayerRelation(Owner, otherPlayer);
        }

        return playerRelation;
    }

    [ConditionDescription(false, false, true, false)]
    public float RelationsWithHumanCountry(string playerId, float relations, bool boolValue)
    {
        // Same lookup, but against GlobalManager.Instance.Player instead of a country id, again
        // falling back to -100 when that player is null.
        float playerRelation = -100;

        GlobalManager manager = GlobalManager.Instance;
        GlobalPlayer otherPlayer = manager.Player;
        if (otherPlayer != null)
        {
            playerRelation = manager.relations.GetPlayerRelation(Owner, otherPlayer);
        }

        return playerRelation;
    }

    [ConditionDescription(false, true, false, true)]
    public bool HaveEmbargoWithCountry(string playerId, float relations, bool haveEmbargo)
    {
        // haveEmbargo sets the polarity: true returns whether the owner's export efficiency
        // reports an embargo on that player, false returns the negation. An unknown country counts
        // as no embargo, so with haveEmbargo false it yields true.
        bool haveEmbargoWith = false;

        GlobalManager manager = GlobalManager.Instance;
        GlobalPlayer otherPlayer = manager.Countries.GetPlayerFromCountryId(playerId);
        if (otherPlayer != null)
        {
            haveEmbargoWith = Owner.Economy.ExportEffiency.HaveTradeEmbargo(otherPlayer);
        }

        if (!haveEmbargo)
            haveEmbargoWith = !haveEmbargoWith;

        return haveEmbargoWith;
    }

    [ConditionDescription(false, true, false, true)]
    public bool IsPlayerInOurBlock(string otherPlayerId, float uselessFloat, bool trueIfNotInBlock)
    {
        // Scans the owner's PlayersInBlock for a member whose Country.id equals otherPlayerId.
        // With trueIfNotInBlock set the answer is inverted, so an owner outside any block then
        // returns true for every id.
        Block block = Owner.MemberOfBlock;
        bool inBlock = false;

        if (block != null)
        {
            List<GlobalPlayer> playersInBlock = Owner.PlayersInBlock;
            for (int i = 0; i < playersInBlock.Count; i++)
            {
                GlobalPlayer pl = playersInBlock[i];
                if (pl.Country.id == otherPlayerId)
                {
                    inBlock = true;
                    break;
                }
            }
        }

        if (trueIfNotInBlock)
            inBlock = !inBlock;

        return inBlock;
    }

    /// <summary>
    /// Caches each static modifier by its RelationModificators index, so the enum order decides
    /// which modifier each property receives.
    /// </summary>
    protected override void OnAfterModifiersCreated()
    {
        BaseModifier = StaticModificator[(int)RelationModificators.Base];
        SameCultureModifier = StaticModificator[(int)RelationModificators.SameCulture];
        SameCivilizationModifier = StaticModificator[(int)RelationModificators.SameCivilization];
        HaveCoreProvinceModifier = StaticModificator[(int)RelationModificators.HaveCoreProvince];
        EnemyFriendModifier = StaticModificator[(int)RelationModificators.EnemyFriend];
        PoliticSystemModifier = StaticModificator[(int)RelationModificators.PoliticSystem];
        HightMilitarismModifier = StaticModificator[(int)RelationModificators.HightMilitarism];
        InBlockModifier = StaticModificator[(int)RelationModificators.InBlock];
        TradeModifier = StaticModificator[(int)RelationModificators.Trade];
        WarModifier = StaticModificator[(int)RelationModificators.War];
        AlianceModifier = StaticModificator[(int)RelationModificators.Aliance];
        BadBoyModifier = StaticModificator[(int)RelationModificators.BadBoy];
        BetweenBlockLeadersModifier = StaticModificator[(int)RelationModificators.BetweenBlockLeaders];
        ToCountryLiberatorModifier = StaticModificator[(int)RelationModificators.ToCountryLiberator];
        HistoricalRelationModifier = StaticModificator[ (int) RelationModificators.HistoricalRelation];
        ToLiberatedCountryOldOwnerModifier = StaticModificator[(int) RelationModificators.ToLiberatedCountryOldOwner];
        StockExchangeModifier = StaticModificator[( int) RelationModificators.StockExchange];
    }

    /// <summary>
    /// The declared order fixes the integer indexes used in OnAfterModifiersCreated, with Base at 0
    /// and StockExchange at 16.
    /// </summary>
    public enum RelationModificators {Base, SameCulture, SameCivilization, HaveCoreProvince, 
        EnemyFriend, PoliticSystem, HightMilitarism, InBlock, Trade, War, Aliance, BadBoy, 
        BetweenBlockLeaders, ToCountryLiberator, HistoricalRelation, ToLiberatedCountryOldOwner, 
        StockExchange, BlockSpyOperation}
}
