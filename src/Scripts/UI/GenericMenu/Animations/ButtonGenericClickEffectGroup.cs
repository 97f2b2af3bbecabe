using UnityEngine;
using System.Collections;

/// <summary>
/// Like the single-button version, but hands this whole GameObject to the sound manager. It skips
/// the call if the manager is still missing after the wait.
/// </summary>
public class ButtonGenericClickEffectGroup : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(StartMe());
    }

    private IEnumerator StartMe()
    {
        if (GlobalManager.Instance == null || GlobalManager.Instance.SoundManager == null || !GlobalManager.Instance.SoundManager.IsReady)
        {
            yield return new WaitForFixedUpdate();
        }

        SoundsManager sManager = GlobalManager.Instance.SoundManager;

        // The null check covers the case where the single wait above ended before the sound
        // manager existed.
        if (sManager != null)
        {
            sManager.AddSoundToAllButtons(gameObject);
        }
    }
}
