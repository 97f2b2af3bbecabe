/*
 * Base for UI panels. Initialize caches the global player and language manager and then calls the
 * OnInitialize hook. UpdateGuiElements forwards to the abstract OnGuiUpdate only while the panel's
 * object is active in the hierarchy.
 */
#pragma warning disable 0168
#pragma warning disable 0219
using UnityEngine;

public abstract class UiBasePanel : MonoBehaviour, IUiUpdateElement
{
    protected GlobalPlayer HumanPlayer { get; private set; }
    protected LanguageManager Language { get; private set; }

    public void UpdateGuiElements()
    {
        if (gameObject.activeInHierarchy)
        {
            this.OnGuiUpdate();
        }
    }

    public void Initialize()
    {
        HumanPlayer = GlobalManager.Instance.Player;
        this.Language = LanguageManager.Instance;

        this.OnInitialize();
    }

    protected virtual void OnInitialize()
    {

    }

    protected abstract void OnGuiUpdate();

    protected virtual void Start()
    {

    }
}
