/*
 * On Awake, turns the listed components off when GlobalManager reports a mobile run and on
 * otherwise, and can also deactivate and destroy its whole game object. With willStayOnIOS set,
 * iPhone players and the editor keep everything enabled even in mobile mode.
 */
using UnityEngine;

public class DisableComponentsOnMobiles : MonoBehaviour
{
    [SerializeField]
    private Behaviour[] componentsToDisable;
    [SerializeField]
    private bool disableGameObject;
    [SerializeField]
    private bool willStayOnIOS;

    void Awake()
    {
        // Without GlobalManager nothing is changed.
        if (GlobalManager.Instance == null)
            return;

        bool runAsMobile = GlobalManager.Instance.IsRunningOnMobile();
        bool enabled = !runAsMobile;

        if (runAsMobile && willStayOnIOS)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
            {
                disableGameObject = false;
                enabled = true;
                gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < componentsToDisable.Length; i++)
        {
            componentsToDisable[i].enabled = enabled;
        }

        if (disableGameObject)
        {
            gameObject.SetActive(enabled);
            if (enabled == false)
            {
                Destroy(gameObject);
            }
        }
    }
}
