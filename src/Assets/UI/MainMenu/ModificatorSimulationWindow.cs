/*
 * Popup window set up entirely from serialized fields: prefabs for parameter and modifier rows,
 * the grids that hold them, a description title label, and default localization keys for the
 * titles and descriptions. The keys can be overridden per instance in the inspector.
 */
using UnityEngine;

public class ModificatorSimulationWindow : PopupWidget
{
    [SerializeField]
    private GameObject parameterPrefab;
    [SerializeField]
    private UIGrid parametersGrid;
    [SerializeField]
    private UIGrid modifiersGrid;
    [SerializeField]
    private UILabel descriptionTitleLabel;
    
    [SerializeField]
    private GameObject modifierPrefab;
    
    /// <summary>
    /// Title keys come in pairs for the opposite ends of three axes: personal control and freedom,
    /// economic freedom and control, militarism and pacifism.
    /// </summary>
    [SerializeField]
    private string personalControlTitleKey = "SIMULATION_WINDOW_PERSONAL_CONTROL_TITLE";
    
    [SerializeField]
    private string personalFreedomTitleKey = "SIMULATION_WINDOW_PERSONAL_FREEDOM_TITLE";
    
    [SerializeField]
    private string economicFreedomTitleKey = "SIMULATION_WINDOW_ECONOMIC_FREEDOM_TITLE";
    
    [SerializeField]
    private string economicControlTitleKey = "SIMULATION_WINDOW_ECONOMIC_INTERVENTIONISM_TITLE";
    
    [SerializeField]
    private string militarismTitleKey = "SIMULATION_WINDOW_MILITARISM_TITLE";
    
    [SerializeField]
    private string pacifismTitleKey = "SIMULATION_WINDOW_PACIFISM_TITLE";
    
    /// <summary>
    /// Separate description keys for voting parameters and system parameters.
    /// </summary>
    [SerializeField]
    private string votingParametersDescriptionKey = "SIMULATION_WINDOW_VOTING_PARAMETERS";
    [SerializeField]
    private string systemParametersDescriptionKey = "SIMULATION_WINDOW_SYSTEM_PARAMETERS";
}
