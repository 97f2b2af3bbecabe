using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Added by SoundsManager to buttons and toggles: plays the generic click sound when the element is clicked.
/// </summary>
public class SoundOnClickableElemment : MonoBehaviour, IPointerClickHandler
{
		public void OnPointerClick (PointerEventData eventData)
		{
				if (eventData.button != PointerEventData.InputButton.Left) {
						return;
				}

				Selectable selectable = GetComponent<Selectable> ();
				if (selectable != null && !selectable.IsInteractable ()) {
						return;
				}

				if (GlobalManager.Instance != null && GlobalManager.Instance.SoundManager != null) {
						GlobalManager.Instance.SoundManager.PlayButtonClickSound ();
				}
		}
}
