/*
 * Drives the shared tooltip singleton from hover events on a UI element. Hovering in shows the
 * tooltip at once, at this object's screen point, if a subclass allows it through CanShowTooltip
 * and fills it in TooltipContent. Hovering out starts a countdown of timeToFadeTooltip seconds
 * that Update runs down before hiding.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiEnviromentUnitAttackMod : BaseHoveClickObject
{
	protected bool hideTooltip;
	protected float timeToFadeTooltip = 0.1f;

	protected float lastTimeTooltipVisible = -1;

	#region Tooltip properties
	public UiTooltip CurrTooltip
	{
		get { return UiTooltip.Instance; }
	}

	protected virtual bool CanShowTooltip
	{
		get { return false; }
	}
	#endregion

	#region MonoBehaviour

	public override void OnHoverIn()
	{
		lastTimeTooltipVisible = timeToFadeTooltip;
		hideTooltip = false;
		
		if (this.CanShowTooltip)
		{
			ShowTooltip();
		}
	}
	
	public override void OnHoverOut()
	{
		lastTimeTooltipVisible = timeToFadeTooltip;
		hideTooltip = true;
	}
	
	void Update()
	{
		if (hideTooltip)
		{
			lastTimeTooltipVisible -= Time.deltaTime;

			if (lastTimeTooltipVisible <= 0)
			{
				HideTooltip();
				hideTooltip = false;
			}
		}
	}

	void OnDisable()
	{
		if (CurrTooltip != null && CurrTooltip.CurrentObject == this.gameObject)
		{
			HideTooltip();
		}
	}
	#endregion

	#region Tooltip methods
	private void ShowTooltip()
	{
		TooltipContent();

		CurrTooltip.Show(GetTooltipPos());
		CurrTooltip.CurrentObject = this.gameObject;
	}

	protected virtual void TooltipContent()
	{
	}

	private void HideTooltip()
	{
		GameObject go = CurrTooltip.CurrentObject;
		// Hides only when the tooltip has no owner or is owned by this object, so another
		// element's tooltip stays up.
		if (go == null || go == this.gameObject)
		{
			CurrTooltip.Hide();
			CurrTooltip.CurrentObject = null;
		}
	}
	
	private Vector3 GetTooltipPos()
	{
		Camera cam = GlobalManager.Instance.camSelector.Cam;
		Vector3 mousePos = cam.WorldToScreenPoint(transform.position);
		
		return mousePos;
	}

	protected string FormatMod(int val)
	{
		// Only positive values get a sign: 3 gives +3, 0 gives 0, -2 gives -2.
		return val > 0 ? string.Format("+{0}", val) : val.ToString();
	}
	#endregion

}
