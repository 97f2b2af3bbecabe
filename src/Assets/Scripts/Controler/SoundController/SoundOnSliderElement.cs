using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added by SoundsManager to sliders: plays the generic slider sound while the value changes,
/// at most once per SoundsManager.DelayBetweenSliderSounds.
/// </summary>
public class SoundOnSliderElement : MonoBehaviour
{
		private Slider slider;
		private float lastSoundTime = float.MinValue;

		void Awake ()
		{
				slider = GetComponent<Slider> ();
				if (slider != null) {
						slider.onValueChanged.AddListener (OnValueChanged);
				}
		}

		void OnDestroy ()
		{
				if (slider != null) {
						slider.onValueChanged.RemoveListener (OnValueChanged);
				}
		}

		private void OnValueChanged (float value)
		{
				if (GlobalManager.Instance == null || GlobalManager.Instance.SoundManager == null) {
						return;
				}

				SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
				if (Time.unscaledTime - lastSoundTime >= soundsManager.DelayBetweenSliderSounds) {
						lastSoundTime = Time.unscaledTime;
						soundsManager.PlayGenericSliderSound ();
				}
		}
}
