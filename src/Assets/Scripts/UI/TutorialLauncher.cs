using UnityEngine;

public class TutorialLauncher : MonoBehaviour {

    // Variables
    [SerializeField]
    private string tutorialToShow;

    // Propiedades
    private TutorialWindow CurrentTutorialWindow { get; set; }
    private TutorialContainer CurrentTutorial { get; set; }
    private TutorialManager CurrentManager { get; set; }

    private void Awake()
    {
        // Obtenemos el manager de los tutoriales y el tutorial que mostraremos
        CurrentManager = GlobalManager.Instance.tutorials;
        if (CurrentManager != null)
        {
            CurrentTutorial = CurrentManager.GetTutorial(tutorialToShow);
        }
    }

    public void ShowTutorialWindow()
    {
        // Si tenemos los tutoriales desabilitados o no hay ningun tutorial o si el tutorial no debe mostrarse o ya ha sido mostrado, no hacemos nada
        if (!CurrentManager.EnableTutorials
            || CurrentTutorial == null
            || CurrentTutorial.DontShow
            || CurrentTutorial.PagesCount <= 0)
        {
            return;
        }

        // Primero obtenemos la ventana si esta aun no la tenemos
        if (CurrentTutorialWindow == null)
        {
            CurrentTutorialWindow = MainMenu.Instance.Tutorials;
        }

        // Mostramos el tutorial
        CurrentTutorialWindow.Show(CurrentTutorial);
    }
	
}
