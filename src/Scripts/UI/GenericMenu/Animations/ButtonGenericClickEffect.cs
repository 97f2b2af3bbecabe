/*
 * Adds click sounds to this object's Button through the sound manager. Registration is delayed
 * until after a fixed update when the manager is missing or not ready.
 */
using UnityEngine;
using System.Collections;

public class ButtonGenericClickEffect : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(StartMe());
    }

    private IEnumerator StartMe()
    {
        // The check runs once, not in a loop, so after one fixed-update wait the code continues
        // whether or not the manager became ready.
        if (GlobalManager.Instance == null || GlobalManager.Instance.SoundManager == null || !GlobalManager.Instance.SoundManager.IsReady)
        {
            yield return new WaitForFixedUpdate();
        }

        UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
        SoundsManager sManager = GlobalManager.Instance.SoundManager;

        sManager.AddSoundToAllButtons(button.gameObject);
    }
}
