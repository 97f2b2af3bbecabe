using System.IO;
using UnityEngine;

/// <summary>
/// Class declares trade relations.
/// </summary>
public class TradeRelation : iSaver
{
    private int partnerId;
    /// <summary>
    /// Global player link
    /// </summary>
    private GlobalPlayer partner;
    /// <summary>
    /// Trade realation between two countries.
    /// </summary>
    private float tradeShare;
    /// <summary>
    /// If the duration of the relation is more than 100 the partner can block it.
    /// </summary>
    private float tradeShareBlock;
    /// <summary>
    /// The bigger distance between 2 countries trade share between them will be smaller.
    /// </summary>
    private float tradeShareDistance;
    /// <summary>
    /// Possible events
    /// </summary>
    private bool inEmbargo;
    /// <summary>
    /// Additional value for trade embargo and other events.
    /// </summary>
    private float tradeShareAdd;
    /// <summary>
    /// Maximum possible trade share value
    /// </summary>
    private float tradeShareMax;

    #region Properties
    public int PartnerId
    {
        get { return partnerId; }
        set { partnerId = value; }
    }

    public GlobalPlayer Partner
    {
        get { return partner; }
        set { partner = value; }
    }
    public float TradeShare
    {
        get { return tradeShare; }
        set { tradeShare = value; }
    }
    public float TradeShareBlock
    {
        get { return tradeShareBlock; }
        set { tradeShareBlock = value; }
    }
    public float TradeShareDistance
    {
        get { return tradeShareDistance; }
        set { tradeShareDistance = value; }
    }
    public bool InEmbargo
    {
        get { return inEmbargo; }
        set { inEmbargo = value; }
    }
    public float TradeShareAdd
    {
        get { return tradeShareAdd; }
        set { tradeShareAdd = value; }
    }
    public float TradeShareMax
    {
        get { return tradeShareMax; }
        set { tradeShareMax = Mathf.Clamp01 (value); }
    }
    public float TradeShareTotal
    {
        get
        {
            return Mathf.Clamp01 (tradeShare + tradeShareBlock + tradeShareDistance + tradeShareAdd);
        }
        set
        {
        }
    }
    #endregion

    /// <summary>
    /// Sets the closest distance from the owner of the relation
    /// to his partner
    /// </summary>
    public void SetClosestDistance (GlobalPlayer owner)
    {
        float minDist = float.MaxValue;
        ProvinceOnMap pMinDist = null;

        if (NullCheck.IsNull (partner.CapialProvince, string.Format ("Capital province for {0} does not belong to the country", partner.Country.interialName)))
        {
            return;
        }

        //find minimal distance from each partners' provinces to capital as target
        foreach (ProvinceOnMap p in owner.ProvincesOnMap)
        {
            float dist = Vector3.Distance (
                partner.CapialProvince.Pos,
                p.Pos
                );

            if (dist < minDist)
            {
                pMinDist = p;
                minDist = dist;
            }
        }

        if (pMinDist != null)
        {
            //find minimal distance to closest p to target as closest distance
            foreach (ProvinceOnMap p in partner.ProvincesOnMap)
            {
                float dist = Vector3.Distance (
                    pMinDist.Pos,
                    p.Pos
                    );

                if (dist < minDist)
                {
                    minDist = dist;
                }
            }
        }
    }

    public void StartNew()
    {
    }

    public void SaveState (BinaryWriter bw)
    {
        bw.Write (tradeShare);
        bw.Write (tradeShareBlock);
        bw.Write (tradeShareDistance);
        bw.Write (inEmbargo);
        bw.Write (tradeShareMax);
        bw.Write (tradeShareAdd);
    }

    public void LoadState (BinaryReader br)
    {
        tradeShare = br.ReadSingle();
        tradeShareBlock = br.ReadSingle();
        tradeShareDistance = br.ReadSingle();
        inEmbargo = br.ReadBoolean();
        tradeShareMax = br.ReadSingle();
        tradeShareAdd = br.ReadSingle();
    }
}
