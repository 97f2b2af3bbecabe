/*
 * Hosts nuclear panels spawned from two prefab lists and switches between them by the human
 * player's nuclear potential state. OnStart hides the window, subscribes to the state change
 * event, spawns both lists, applies the current state and registers the window on UnityUiRoot;
 * OnDestroy removes the subscription. While the potential is inactive, the missing requirements
 * panel is shown and the other listed panels are hidden; while it is active, the reverse holds.
 * The environment view is re-enabled in both states, and the potential list view is not toggled.
 * Each GUI update refreshes every listed panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Container for nuclear weapon potential nodes: requirements, potential, arsenal and environment.
/// </summary>
public class UiNuclearWindow : UiBaseWindow
{
    [SerializeField]
    private Transform contentObject;
    [SerializeField]
    private List<GameObject> viewsToSpawn;
    [SerializeField]
    private Transform contentObjectSecond;
    [SerializeField]
    private List<GameObject> viewsToSpawnSecond;
    [SerializeField]
    private ContentSizeFitter mobileResizer;

    /// <summary>
    /// Spawned objects that carry a UiBasePanel, in spawn order; they are updated and toggled as a
    /// group.
    /// </summary>
    private List<UiBasePanel> contentViewsList = new List<UiBasePanel>();
    public UiNuclearPotentialListView PotentialListView { get; set; }
    private List<UiBasePanel> ContentViewsList { get { return contentViewsList; } set { contentViewsList = value; } }
    private UiNuclearMissingRequirementsPanel RequirementsPanel { get; set; }
    private UiNuclearArsenalPanel ArsenalPanel { get; set; }
    private UiEnvironmentView EnvironmentView { get; set; }
    /// <summary>
    /// Starts at 10 so the first Update already triggers the resize toggle.
    /// </summary>
    private int counter = 10;

    protected override void OnStart()
    {
        HideWindow();
        HumanPlayer.NuclearPotential.OnNuclearPotentialStateChange += OnNuclearPotentialStateChange;

        SpawnViews(contentObject, viewsToSpawn);
        SpawnViews(contentObjectSecond, viewsToSpawnSecond);

        // The state is applied right after spawning, because the panels start in their prefab
        // state.
        OnNuclearPotentialStateChange(HumanPlayer.NuclearPotential.IsNuclearPotentialActive);

        if (UnityUiRoot.Instance != null)
        {
            UnityUiRoot.Instance.NuclearWindow = this;
        }

        GlobalManager.Instance.WarheadsManager.InitializePlayersState();
    }

    /// <summary>
    /// For each kind of panel, the first spawned object that has it wins, and later matches are
    /// ignored.
    /// </summary>
    private void SpawnViews(Transform spawnRoot, List<GameObject> spawnList)
    {
        if (spawnList == null || spawnList == null)
        {
            return;
        }

        foreach (GameObject prefab in spawnList)
        {
            if (prefab != null)
            {
                var spawnObject = GameObject.Instantiate(prefab);
                // Scale is reset after reparenting so the panel keeps its prefab size.
                spawnObject.transform.SetParent(spawnRoot);
                spawnObject.transform.localScale = Vector3.one;

                var viewPanel = spawnObject.GetComponent<UiBasePanel>();
                if (viewPanel != null)
                {
                    viewPanel.Initialize();
                    ContentViewsList.Add(viewPanel);
                }

                if (RequirementsPanel == null)
                {
                    RequirementsPanel = spawnObject.GetComponent<UiNuclearMissingRequirementsPanel>();
                }

                if (PotentialListView == null)
                {
                    PotentialListView = spawnObject.GetComponent<UiNuclearPotentialListView>();
                }

                if (ArsenalPanel == null)
                {
                    ArsenalPanel = spawnObject.GetComponent<UiNuclearArsenalPanel>();
                }

                if (EnvironmentView == null)
                {
                    EnvironmentView = spawnObject.GetComponent<UiEnvironmentView>();
                }
            }
        }
    }

    protected override void OnBeforeShowWindow()
    {
        OnNuclearPotentialStateChange(HumanPlayer.NuclearPotential.IsNuclearPotentialActive);
    }

    /// <summary>
    /// The warhead management window is closed together with this one.
    /// </summary>
    protected override void OnBeforeHideWindow()
    {
        if (ArsenalPanel != null && ArsenalPanel.ManagementWindow != null)
        {
            ArsenalPanel.ManagementWindow.HideWindow();
        }
    }

    protected override void OnGuiUpdate()
    {
        UpdateSubviews();
    }

    /// <summary>
    /// While a fitter is assigned, turns it off and on every 11th frame so it recomputes the
    /// layout: the counter goes 11, toggles and resets to 0, then counts 1 to 11 again.
    /// </summary>
    private void Update()
    {
        if (mobileResizer != null)
        {
            counter++;
            if (counter > 10)
            {
                mobileResizer.enabled = false;
                mobileResizer.enabled = true;
                counter = 0;
            }
        }
    }

    private void UpdateSubviews()
    {
        foreach (var view in ContentViewsList)
        {
            view.UpdateGuiElements();
        }
    }

    /// <summary>
    /// Switching activity of panels depending on Nuclear Potential state.
    /// </summary>
    private void OnNuclearPotentialStateChange(bool isActive)
    {
        // Nothing happens if no requirements panel was spawned. The environment view is re-enabled
        // after the loop even when the loop hid it, and requirement projects are refreshed only
        // while the potential is inactive, when that panel is the one shown.
        if (RequirementsPanel == null)
        {
            return;
        }

        foreach (var content in ContentViewsList)
        {
            if (content != PotentialListView)
            {
                bool setActive = isActive;
                if (content == RequirementsPanel)
                {
                    setActive = !isActive;
                }
                content.gameObject.SetActive(setActive);
            }
        }

        if (EnvironmentView != null && !EnvironmentView.gameObject.activeSelf)
        {
            EnvironmentView.gameObject.SetActive(true);
        }

        if (!isActive)
        {
            RequirementsPanel.UpdateProjects();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (HumanPlayer != null)
        {
            HumanPlayer.NuclearPotential.OnNuclearPotentialStateChange -= OnNuclearPotentialStateChange;
        }
    }

}
