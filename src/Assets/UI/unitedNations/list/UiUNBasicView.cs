/*
 * Shared base for U.N. resolution rows and panels. It holds either a resolution definition or an
 * active proposition, and forwards a pointer click to the parent list, when one is set.
 * UpdateEffectsIcons fills a reusable pool of effect icons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

// Base of the U.N. resolution views: the resolution shown, its effect icons and the selection colour.
// A click on a row selects it in its list.
public class UiUNBasicView : UiBasicView, IPointerClickHandler {
	[SerializeField]
	protected Image background;

	[SerializeField]
	private Color activeColor = new Color(1f, 0.85f, 0.4f, 1f);

	public ResolutionDefinition CurrentResolution {
		get;
		protected set;
	}

	public ResolutionProposition CurrentActiveResolution {
		get;
		protected set;
	}

	public UiUnBasicList ParentList {
		get;
		set;
	}

	public virtual void ActiveColor() {
		if(background != null) {
			background.color = activeColor;
		}
	}

	public virtual void DeactiveColor() {
		if(background != null) {
			background.color = Color.white;
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if(ParentList != null) {
			ParentList.SelectResolutionView(this);
		}
	}

	/// <summary>
	/// The icon pool only grows. For example, with 5 icons and 2 effects, icons 0 and 1 are filled
	/// and icons 2 to 4 are hidden. A null list hides every icon, and a null effect hides its own
	/// icon.
	/// </summary>
	protected void UpdateEffectsIcons(List<ResolutionEffectToDisplay> effectsToDisplay, List<UiEffectIcon> effectIcons, UiEffectIcon effectPrefab, Transform listRoot) {
		int effectsCount = effectsToDisplay != null ? effectsToDisplay.Count : 0;
		while(effectIcons.Count < effectsCount) {
			UiEffectIcon newIcon = Instantiate(effectPrefab);
			newIcon.transform.SetParent(listRoot);
			newIcon.transform.localScale = Vector3.one;
			effectIcons.Add(newIcon);
		}

		for(int i = 0; i < effectIcons.Count; i++) {
			UiEffectIcon icon = effectIcons[i];
			ResolutionEffectToDisplay effect = i < effectsCount ? effectsToDisplay[i] : null;
			if(effect == null) {
				icon.gameObject.SetActive(false);
				continue;
			}

			icon.gameObject.SetActive(true);
			icon.NameText = effect.EffectNameText;
			icon.IconSprite = effect.Icon;
			// The value text is cleared so that a reused icon does not keep the value of an
			// earlier effect.
			icon.ValueText = string.Empty;
			if(icon.effectIcon != null) {
				icon.effectIcon.sprite = effect.Icon;
			}
			if(icon.effectName != null) {
				icon.effectName.text = effect.EffectNameText;
			}
		}
	}
}
