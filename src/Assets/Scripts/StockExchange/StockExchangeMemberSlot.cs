/*
 * A slot that holds a stock exchange member and a cooldown. Only the cooldown is saved through
 * ISerializable, so a deserialized slot starts with no member.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class StockExchangeMemberSlot : ISerializable
{
    private const string COOLDOWN = "SLOT_COOLDOWN";

    [NonSerialized]
    private StockExchangeMember currentMember;

    public StockExchangeMemberSlot()
    {
        currentMember = null;
        this.Cooldown = -1;
    }

    public StockExchangeMemberSlot(SerializationInfo info, StreamingContext context)
    {
        currentMember = null;
        // Expects an int under SLOT_COOLDOWN, as written by GetObjectData.
        this.Cooldown = (int)info.GetValue(COOLDOWN, typeof(int));
    }


    public StockExchangeMember CurrentMember
    {
        get
        {
            return this.currentMember;
        }
        set
        {
            this.currentMember = value;
        }
    }

    public int Cooldown { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(COOLDOWN, this.Cooldown);
    }
}
