/*
 * On click, asks the message manager, if one exists, to show the message with the serialized id.
 */
using UnityEngine;

public class MessagesOnMapVehicle : BaseHoveClickObject
{
    [SerializeField]
    private string id;
    public override void OnClick()
    {
        if(FunnyMessagesManager.Instance != null)
        {
            FunnyMessagesManager.Instance.ShowFunnyMessage(id);
        }
    }
}
