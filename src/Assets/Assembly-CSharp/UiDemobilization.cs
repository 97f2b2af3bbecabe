/*
 * View with an empty UpdateMe, so it relies on the base view behaviour only.
 */
using UnityEngine;

public class UiDemobilization : UiBasicView
{
    public override void UpdateMe()
    {
    }
}
