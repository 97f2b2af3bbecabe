/*
 * Base class for popup actions. The constructor caches the global manager, its human player, the
 * language manager and the main menu. Subclasses override Execute and reach these values through
 * the protected accessors.
 */
using UnityEngine;

public class BaseAction 
{
    private GlobalManager currentGlobalManager;
    private GlobalPlayer humanPlayer;
    private LanguageManager localizer;
    private MainMenu guiRoot;

    public BaseAction()
    {
        // The global manager must be cached first because the human player is read through it. All
        // four values are taken once, so later changes to the singletons are not seen.
        this.currentGlobalManager = GlobalManager.Instance;
        this.humanPlayer = this.CurrentGlobalManager.Player;
        this.localizer = LanguageManager.Instance;
        this.guiRoot = MainMenu.Instance;
    }

    #region Properties

    protected GlobalManager CurrentGlobalManager
    {
        get
        {
            return this.currentGlobalManager;
        }
    }

    protected GlobalPlayer HumanPlayer
    {
        get
        {
            return this.humanPlayer;
        }
    }

    protected LanguageManager Localizer
    {
        get
        {
            return this.localizer;
        }

    }

    protected MainMenu GUIRoot
    {
        get
        {
            return this.guiRoot;
        }
    }

    #endregion

    

    /// <summary>
    /// Does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void Execute()
    {
    }
	
}
