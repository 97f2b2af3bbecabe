/*
 * Popup that pages through one tutorial at a time. OnSpawn caches the localizer and registers the
 * window as the main menu's tutorial window, which TutorialLauncher reads. Show, SetTutorial,
 * NextPage and PreviousPage move the tutorial's own page position and store the page it returns.
 * WindowSetup then redraws the title, image, text, page controls and don't-show toggle from that
 * page. The don't-show toggle is bound to the global EnableTutorials flag, not to the single
 * tutorial.
 */
using UnityEngine;

public class TutorialWindow : PopupWindow {

    // Variables
    [SerializeField]
    private UITexture tutorialImage;
    [SerializeField]
    private UILabel pageText;
    [SerializeField]
    private UILabel pageCounter;
    [SerializeField]
    private UIButton nextPageButton;
    [SerializeField]
    private UIButton previousPageButton;
    [SerializeField]
    private UIToggle dontShowAgainToggle;
    [SerializeField]
    private UIScrollBar scrollBar;
    [SerializeField]
    private UIPanel scrollPanel;

    // Propiedades

    private TutorialManager CurrentTutorialManager
    {
        get
        {
            return GlobalManager.Instance.tutorials;
        }
    }

    public TutorialContainer CurrentTutorial { get; private set; }

    public TutorialPage CurrentTutorialPage { get; private set; }

    // Acceso a variables
    protected LanguageManager Localizer { get; set; }

    /// <summary>
    /// Must run before any page is drawn, because WindowSetup reads Localizer to translate the
    /// title and page text.
    /// </summary>
    public override void OnSpawn(MainMenu mainMenu)
    {
        // Obtenemos el localizador del lenguaje
        Localizer = LanguageManager.Instance;

        // Ponemos en el menu principal nuestra ventana
        mainMenu.Tutorials = this;
    }

    public void NextPage()
    {
        if (CurrentTutorial != null)
        {
            CurrentTutorialPage = CurrentTutorial.GetNextPage();
        }
        WindowSetup();
    }

    public void SetTutorial(TutorialContainer tutorial, bool showNextPage)
    {
        // Ponemos el tutorial
        CurrentTutorial = tutorial;
        // Cleared first, so a null tutorial leaves no page and WindowSetup returns without
        // redrawing.
        CurrentTutorialPage = null;
        if (CurrentTutorial != null)
        {
            // True advances the tutorial's position by one page. False rewinds it to position 0
            // and shows that page.
            if (showNextPage)
            {
                // Ponemos la pagina
                CurrentTutorialPage = CurrentTutorial.GetNextPage();
            }
            else
            {
                // Reestablecemos la posicion en el tutorial
                CurrentTutorial.SetCurrentPosition(0);
                CurrentTutorialPage = CurrentTutorial.CurrentPage;
            }
        }
        WindowSetup();
    }

    public void PreviousPage()
    {
        if (CurrentTutorial != null)
        {
            CurrentTutorialPage = CurrentTutorial.GetPreviousPage();
        }
        WindowSetup();
    }

    public void ToggleDontShowAgain()
    {
        // Inverted: ticking the toggle turns off every tutorial through the manager, not only this
        // one.
        CurrentTutorialManager.EnableTutorials = !dontShowAgainToggle.value;
    }

    public void Show(TutorialContainer tutorial)
    {
        if (!isActiveAndEnabled)
        {
            Show();
        }
        SetTutorial(tutorial, true);
    }

    /// <summary>
    /// With no current page it returns early, so the window keeps whatever it last displayed.
    /// </summary>
    private void WindowSetup()
    {
        if (CurrentTutorialPage == null)
        {
            return;
        }

        // Localizacion
        title.text = Localizer.GetValue(CurrentTutorial.TutorialTitleKey);

        // Textures
        tutorialImage.mainTexture = CurrentTutorialPage.PageGraphics;

        // Textos
        pageText.text = Localizer.GetValue(CurrentTutorialPage.PageTextKey);

        // Botones
        bool showNextPreviousPageButton = CurrentTutorial.PagesCount > 1;
        // The page buttons and the counter appear only for tutorials with more than one page.
        nextPageButton.gameObject.SetActive(showNextPreviousPageButton);
        previousPageButton.gameObject.SetActive(showNextPreviousPageButton);
        pageCounter.gameObject.SetActive(showNextPreviousPageButton);

        // Toggles
        dontShowAgainToggle.value = !(CurrentTutorialManager.EnableTutorials);

        // Contador de paginas
        if (showNextPreviousPageButton)
        {
            pageCounter.text = string.Format("{0}/{1}", CurrentTutorial.CurrentPageIndex, CurrentTutorial.PagesCount);
        }
        // Scrolls back to the top for each newly drawn page.
        scrollBar.value = 0;
    }
}
