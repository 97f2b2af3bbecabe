/*
 * Fullscreen browser for the scenario's projects. On spawn it creates a category toggle and an
 * instantiated content page for each configured category, plus an optional industry-profile page,
 * and places every page under one shared panel. While the window is open, the world camera and the
 * first canvas are disabled, and hiding turns them back on. Each frame, mouse-wheel or two-finger
 * pinch input sets a clamped target scale, and the panel eases toward it while the horizontal
 * scroll position is adjusted. ShowProject finds a project id in the loaded categories, switches
 * the toggles to that category, opens the window if needed, and centres the content on the
 * project's view.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiProjectsWindow : UiBaseWindow
{
	[SerializeField] private UiProjectCategoryToggle categoryButtonPrefab;

	[SerializeField] private RectTransform categoriesPanel;

	[SerializeField] private RectTransform projectsPanel;

	[SerializeField] private ToggleGroup toggleGroup;

	[SerializeField] private RectTransform masterContentView;

	[SerializeField] private ScrollRect projectScrollRect;

	[SerializeField] private Text categoryTitle;

	[SerializeField] private UiProjectsSimplifiedHierarchy projectsHierarchyView;

	[SerializeField] private UiProjectSlotsPanel slotsPanel;

	[SerializeField] private GameObject hierarchyObject;

	/// <summary>
	/// Used as anchor and pivot by SetAnchors, so each page is pinned to the panel's top-left
	/// corner and grows right and down.
	/// </summary>
	private Vector2 anchorPosition = new Vector2(0, 1);

	private Vector2 anchorOffset = Vector2.zero;

    /// <summary>
    /// Maps category id to its toggle so SelectProject can switch category; only the first toggle
    /// is kept for a repeated id.
    /// </summary>
    private Dictionary<string, UiProjectCategoryToggle> categoriesDictionary = new Dictionary<string, UiProjectCategoryToggle>();

    /// <summary>
    /// Holds the instantiated category pages in creation order; SelectProject searches them in this
    /// order, so the first page holding a project id wins.
    /// </summary>
    private List<UiProjectCategoryLoader> loadedCategories = new List<UiProjectCategoryLoader>();

    /// <summary>
    /// Set by SetCategoryToShow, or to the first created page when there is no industry-profile
    /// page; OnBeforeShowWindow copies its size onto projectsPanel.
    /// </summary>
    public UiProjectCategoryLoader CurrentCategory { get; private set; }

    protected UiProjectCategoryToggle IndustryProfileToggle { get; set; }

	[SerializeField] private UiProjectsWindowScrollDetector _scrollDetector;

	/// <summary>
	/// Scrollbar visibility from the previous frame, which Update compares against to detect the
	/// horizontal scrollbar appearing or disappearing.
	/// </summary>
	private bool IsHorizontalScrollVisible { get; set; }

	public GlobalManager CurrentGlobalManager { get; private set; }

	[Header("Zoom settings")]

	[SerializeField] private float minScale = 0.5f;

	[SerializeField] private float maxScale = 1.0f;

	/// <summary>
	/// Target scale that HandleZoomScale moves projectsPanel toward each frame; ResetZoom puts it
	/// back to one.
	/// </summary>
	private Vector3 desiredZoomScale = Vector3.one;

	/// <summary>
	/// While true, HandleZoom keeps easing the horizontal position toward desiredScrollXPosition
	/// until it arrives or the left mouse button is pressed.
	/// </summary>
	private bool lerpSliderPosition = false;

	/// <summary>
	/// Horizontal scroll target, taken from the cursor's local x as a fraction of the viewport
	/// width.
	/// </summary>
	private float desiredScrollXPosition = 0;

	[SerializeField] private float zoomStep = 5;

	[SerializeField] private float zoomSpeed = 2.5f;

	/// <summary>
	/// Normalized scroll units per second, so at 5 a full 0-to-1 sweep takes 0.2 seconds.
	/// </summary>
	private float scrollSpeed = 5;

	private float scrollMargin = 0.01f;

	/// <summary>
	/// Registers as UnityUiRoot's ProjectsWindow, which the project list rows call on click, and
	/// caches GlobalManager before LoadPrefabs because the creation methods read its Scenario.
	/// </summary>
	public override void OnSpawn()
	{
		HideWindow();
		UnityUiRoot.Instance.ProjectsWindow = this;
		CurrentGlobalManager = GlobalManager.Instance;
		LoadPrefabs();
		projectsHierarchyView.InitEvents();
	}

	/// <summary>
	/// A null category blanks the title and hides the hierarchy panel; the zoom is reset before the
	/// new category is loaded.
	/// </summary>
	public void SetCategoryToShow(NationalProjects category, UiProjectCategoryLoader categoryLoader = null)
	{
		CurrentCategory = categoryLoader;
		
		if (category != null)
		{
			SetCategoryDescription(category.descriptionTextKey);
		}
		else
		{
			SetCategoryDescription(string.Empty);
		}
        ResetZoom();
		LoadCategory(category);
	}

	public void SetCategoryDescription(string text)
	{
		string descriptionText = LanguageManager.Instance.GetValue(text);
		categoryTitle.text = descriptionText;
	}

	public void ShowProject(string projectId)
	{
		// Runs as a coroutine because SelectProject may have to wait a frame after showing the
		// window.
		StartCoroutine("SelectProject", projectId);
	}

	public void LoadCategory(NationalProjects categoryToLoad)
	{
		// The hierarchy panel is visible only for a non-null category; on mobile its active state
		// is left as it is.
		bool isHierarchyVisible = categoryToLoad != null;
        if (!GlobalManager.Instance.IsRunningOnMobile() && hierarchyObject != null && hierarchyObject.activeSelf != isHierarchyVisible)
        {
            hierarchyObject.gameObject.SetActive(isHierarchyVisible);
        }
        if (projectsHierarchyView != null && isHierarchyVisible)
		{
			projectsHierarchyView.LoadCategory(categoryToLoad);
		}
	}

	public override void Show()
	{
		base.Show();
		if (projectsHierarchyView != null)
		{
			projectsHierarchyView.ReloadCategory();
		}

		// Seeds the visibility cache so the first Update after showing does not read the current
		// scrollbar state as a change.
		IsHorizontalScrollVisible = projectScrollRect.horizontalScrollbar.gameObject.activeSelf;
	}

	/// <summary>
	/// No-op here; the details subclass overrides these hooks to open its panels.
	/// </summary>
	public virtual void LoadIndustryProfileDetails(IndustryLevel industryLevel)
	{
		
	}

	public virtual void LoadProjectDetails(Project project)
	{

	}

	/// <summary>
	/// Sets the target scale to one, cancels any pending scroll easing, and applies scale one to
	/// the scroll rect's content at once instead of easing.
	/// </summary>
	public void ResetZoom()
	{
		desiredZoomScale = Vector3.one;
        desiredScrollXPosition = 0.0f;
        lerpSliderPosition = false;
        projectScrollRect.content.localScale = desiredZoomScale;
	}

	#region Private

	/// <summary>
	/// For the first page whose ViewsDictionary has the id with a project or industry-profile view,
	/// this turns on its toggle, shows the window if hidden, and starts the snap; the search stops
	/// at that page even if no toggle is mapped for it.
	/// </summary>
	private IEnumerator SelectProject(string projectId)
	{
		foreach (var category in loadedCategories)
		{
			if (category == null)
			{
				continue;
			}

			UiProjectPosition projectView;
			category.ViewsDictionary.TryGetValue(projectId, out projectView);

            if (projectView!=null)
			{
				if (projectView.ProjectView != null || projectView.IndustryProfileView != null)
				{
					UiProjectCategoryToggle categoryToggle;
					categoriesDictionary.TryGetValue(category.CategoryId, out categoryToggle);

					if (categoryToggle != null)
					{
						HandleToggles(categoryToggle);

						// A project view is preferred over an industry-profile view when both are
						// set.
						RectTransform viewTransform = projectView.ProjectView != null ? projectView.ProjectView.GetComponent<RectTransform>() : projectView.IndustryProfileView.GetComponent<RectTransform>();

						if (viewTransform == null)
						{
							break;
						}

						if (!IsWindowVisible)
						{
							Show();

							// Gives the newly shown window one frame before the snap coroutine
							// starts.
							yield return new WaitForEndOfFrame();
						}

						StartCoroutine(SnapViewToProject(projectView, viewTransform));
					}

					break;
				}
			}
		}
	}

	protected override void OnStart()
	{
		base.OnStart();
        // Reparents the window under the fullscreen canvas once at start.
        UnityUiRoot.Instance.MoveWindowToFullscreenCanvas(gameObject);
    }

    protected override void OnBeforeShowWindow()
	{
		base.OnBeforeShowWindow();

		// Stretches the window to fill its parent: anchors 0 to 1 and no size offset.
		var windowTransform = GetComponent<RectTransform>();

		if (windowTransform != null)
		{
			windowTransform.anchorMax = Vector2.one;
			windowTransform.anchorMin = Vector2.zero;
			windowTransform.sizeDelta = Vector2.zero;
		}

		if (CurrentCategory != null)
		{
			RectTransform currentCategoryTransform = CurrentCategory.GetComponent<RectTransform>();
			// The panel takes the current page's size so the scroll bounds match that page.
			projectsPanel.sizeDelta = currentCategoryTransform.sizeDelta;
		}

		ResetZoom();

		// OnBeforeHideWindow re-enables both of these.
		GlobalManager.Instance.camSelector.Cam.enabled = false;
        UnityUiRoot.Instance.FirstCanvas.GetComponent<Canvas>().enabled = false;

    }

	protected override void OnBeforeHideWindow()
	{
		GlobalManager.Instance.camSelector.Cam.enabled = true;
        UnityUiRoot.Instance.FirstCanvas.GetComponent<Canvas>().enabled = true;
    }

    protected virtual void Update()
	{
		// When the horizontal scrollbar has just appeared or disappeared, or is hidden, the
		// position is forced to the stored target and the zoom must not recompute that target from
		// the cursor this frame.
		bool horizontalScrollActive = projectScrollRect.horizontalScrollbar.gameObject.activeSelf;

		bool calculateDesiredScrollPosition = true;
		if (IsHorizontalScrollVisible != horizontalScrollActive || !horizontalScrollActive)
		{
			calculateDesiredScrollPosition = false;
			projectScrollRect.horizontalNormalizedPosition = desiredScrollXPosition;
		}

		IsHorizontalScrollVisible = horizontalScrollActive;

		// The ScrollRect is off while two or more fingers touch, so a pinch does not also drag the
		// content.
		projectScrollRect.enabled = Input.touchCount < 2;

		HandleZoom(calculateDesiredScrollPosition);
	}

	private void HandleZoom(bool calculateDesiredScrollPosition)
    {
		// With a detector assigned, zoom input and scale easing both pause while the pointer is
		// outside it; without one, zoom always runs.
		if (_scrollDetector != null && !_scrollDetector.IsMouseOver)
		{
			return;
		}

		CalculateZoomScale(GetScrollDelta(), calculateDesiredScrollPosition);

		HandleZoomScale();

		if (lerpSliderPosition)
		{
			// A left click cancels the easing so the user's own drag is not overridden.
			if (Input.GetMouseButtonDown(0))
			{
				lerpSliderPosition = false;
			}
			else
			{
				projectScrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(projectScrollRect.horizontalNormalizedPosition, desiredScrollXPosition, scrollSpeed * Time.deltaTime);
				// MoveTowards lands exactly on the target, so the equality check ends the easing.
				lerpSliderPosition = projectScrollRect.horizontalNormalizedPosition != desiredScrollXPosition;
			}
		}
    }

    private float GetScrollDelta()
	{
		float result = 0;

		// A pinch gives half the change in finger distance in pixels, so fingers going from 200 to
		// 220 apart give +10, zooming in as a wheel-up does.
		if (Input.touchCount == 2)
		{
			var touch0 = Input.GetTouch(0);
			var touch1 = Input.GetTouch(1);
			float screenDpi = 1f / ((Screen.width + Screen.height) * 0.5f);

			// Find the position in the previous frame of each touch.
			Vector2 touch0PrevPos = touch0.position - touch0.deltaPosition;
			Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touch0PrevPos - touch1PrevPos).magnitude;
			float touchDeltaMag = (touch0.position - touch1.position).magnitude;

			// Find the difference in the distances between each frame.
			result = (touchDeltaMag - prevTouchDeltaMag) * 0.5f;
		}
		else
		{
			// Without a two-finger touch, the wheel's vertical delta is used.
			result = Input.mouseScrollDelta.y;
		}

		return result;
	}

	/// <summary>
	/// Scale changes by a fraction of itself: delta 1, deltaTime 0.016 and zoomStep 5 give scroll
	/// 0.08, so 0.8 becomes 0.864, clamped to minScale..maxScale; nothing changes unless the cursor
	/// is inside masterContentView.
	/// </summary>
	private void CalculateZoomScale(float scrollDelta, bool calculateDesiredScrollPosition)
	{
		float currentScale = projectsPanel.localScale.x;

		float scroll = scrollDelta * Time.deltaTime * zoomStep;

		RectTransform contentRect = projectScrollRect.content;

		Rect thisRect = masterContentView.rect;

		Vector3 mousePosition = Input.mousePosition;

		Vector3 localMousePosition = masterContentView.InverseTransformPoint(mousePosition);

		if (scrollDelta != 0 && thisRect.Contains(localMousePosition))
		{
			if (calculateDesiredScrollPosition)
			{
				// For example, a local x of 300 in a rect 1200 wide gives 0.25.
				desiredScrollXPosition = localMousePosition.x / thisRect.width;
			}

			currentScale += (currentScale * scroll);
			
			float clampScale = Mathf.Clamp(currentScale, minScale, maxScale);

			Vector3 testZoomScale = new Vector3(clampScale, clampScale, clampScale);

			desiredZoomScale = testZoomScale;
		}
	}

	/// <summary>
	/// Moves the scale by at most zoomSpeed times deltaTime in vector length each frame, then
	/// restores scroll positions so the view does not jump as the content resizes.
	/// </summary>
	private void HandleZoomScale()
    {
		if (projectsPanel.localScale != desiredZoomScale)
		{
			float currentScaleMagnitude = projectsPanel.localScale.magnitude;

			float currentHorPosition = projectScrollRect.horizontalNormalizedPosition;
			float currentVerPosition = projectScrollRect.verticalNormalizedPosition;

			projectsPanel.localScale = Vector3.MoveTowards(projectsPanel.localScale, desiredZoomScale, zoomSpeed * Time.deltaTime);

			projectScrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(projectScrollRect.horizontalNormalizedPosition, desiredScrollXPosition, scrollSpeed * Time.deltaTime);
			// The vertical position is always restored, so scaling never moves the view
			// vertically.
			projectScrollRect.verticalNormalizedPosition = currentVerPosition;

			// When zooming out, both positions go back to their pre-scale values.
			if (desiredZoomScale.magnitude < currentScaleMagnitude)
			{
				projectScrollRect.horizontalNormalizedPosition = currentHorPosition;
				projectScrollRect.verticalNormalizedPosition = currentVerPosition;
			}
			else
			{
				// When zooming in, the old horizontal position is kept unless the eased position
				// has hit 0 or below, which hands it to the lerpSliderPosition easing in
				// HandleZoom.
				if (projectScrollRect.horizontalNormalizedPosition > 0)
				{
					projectScrollRect.horizontalNormalizedPosition = currentHorPosition;
				}
				else
				{
					lerpSliderPosition = true;
				}

				projectScrollRect.verticalNormalizedPosition = currentVerPosition;
			}
		}
    }

    /// <summary>
    /// Turns off the current page's toggle, resetting zoom only when switching to another category,
    /// and turns off the industry-profile toggle if it is on and is not the target, then turns the
    /// target on; every isOn change is paired with StateChanged.
    /// </summary>
    private void HandleToggles(UiProjectCategoryToggle categoryToggle)
    {
        if (CurrentCategory != null && CurrentCategory.CategoryToggle!=null)
        {
            if (CurrentCategory.CategoryToggle != categoryToggle)
            {
                ResetZoom();
            }

            CurrentCategory.CategoryToggle.CurrentToggle.isOn = false;
            CurrentCategory.CategoryToggle.StateChanged(false);
        }

        if (IndustryProfileToggle != null && categoryToggle != IndustryProfileToggle && IndustryProfileToggle.CurrentToggle.isOn)
        {
            IndustryProfileToggle.CurrentToggle.isOn = false;
            IndustryProfileToggle.StateChanged(false);
        }

        categoryToggle.CurrentToggle.isOn = true;
        categoryToggle.StateChanged(true);
    }

    /// <summary>
    /// Computes the view's centre in panel coordinates, with y negated because the top-left anchor
    /// makes y negative downward, then sets the content position so that centre sits mid-viewport.
    /// </summary>
    private IEnumerator SnapViewToProject(UiProjectPosition projectView, RectTransform viewTransform)
	{
		ResetZoom();

		yield return new WaitForEndOfFrame();

		Vector2 projectViewSize = projectView.ProjectView != null ? projectView.ProjectView.MainPanel.sizeDelta : projectView.IndustryProfileView.MainPanel.sizeDelta;
		// For example, a view at (400, -300) with size (200, 100) gives a centre of viewX 500 and
		// viewY 350.
		float viewX = viewTransform.anchoredPosition.x + (projectViewSize.x / 2);

		float viewY = -viewTransform.anchoredPosition.y + (projectViewSize.y / 2);

		float masterWidth = projectsPanel.sizeDelta.x;
		float masterHeight = projectsPanel.sizeDelta.y;

		float xPercent = 0;
		float yPercent = 0;

		if (masterWidth != 0)
		{
			xPercent = viewX / masterWidth;
		}

		if (masterHeight != 0)
		{
			yPercent = 1- (viewY / masterHeight);
		}

		Vector3[] viewportCorners = new Vector3[4];
		masterContentView.GetLocalCorners(viewportCorners);

		float viewportWidth = viewportCorners[2].x;
		float viewportHeight = viewportCorners[0].y;

		// Half the viewport corner values are added, so the content moves opposite to the view's
		// offset.
		viewX = -viewX + (viewportWidth / 2);
		viewY += viewportHeight / 2;
		yield return new WaitForEndOfFrame();

		projectScrollRect.content.localPosition = new Vector3(viewX, viewY, 0);
	}
	#endregion

	#region Prefabs creation

	/// <summary>
	/// The industry-profile page is built first so CreateProjectCategories knows whether it exists:
	/// if it does, it stays the active toggle; otherwise the first category becomes active.
	/// </summary>
	protected virtual void LoadPrefabs()
    {
        CreateIndustryProfileViews();

        CreateProjectCategories();
    }

    private void CreateIndustryProfileViews()
    {
		// Without the asset or its fullscreen view, no toggle is made and IndustryProfileToggle
		// stays null.
		var scenarioAsset = CurrentGlobalManager.Scenario.projectsAsset;
		
		if (scenarioAsset == null || scenarioAsset.IndustryProfileFullscreenView == null)
		{
			return;
		}

		UiProjectCategoryToggle toggleTransform = GetNewToggle();
		string categoryName = LanguageManager.Instance.GetValue(scenarioAsset.IndustryProfileCategoryNameKey);
		toggleTransform.LoadContent(categoryName, scenarioAsset.IndustryProfileCategoryIcon);

		var industryProfileView = Instantiate(scenarioAsset.IndustryProfileFullscreenView);
		RectTransform categoryContent = SetAnchors(industryProfileView.gameObject);

        industryProfileView.LoadViews(this);

        toggleTransform.CategoryContent = categoryContent;
        toggleTransform.IndustryProfileLoader = industryProfileView;
        toggleTransform.GameObjectToToggle = industryProfileView.gameObject;
        toggleTransform.CurrentToggle.isOn = true;
        toggleTransform.StateChanged(true);

        IndustryProfileToggle = toggleTransform;
    }

    private void CreateProjectCategories()
	{
        ProjectsDataBase projectBase = CurrentGlobalManager.Scenario.projectsAsset;

		if (projectBase == null)
		{
			return;
		}

        // True only until the first page is made, and only when there is no industry-profile page.
        bool isSetAsActiveToggle = IndustryProfileToggle == null;

        categoriesDictionary.Clear();

		foreach (var category in projectBase.FullscreenCategoriesToLoad)
		{
			if (category != null)
			{
                // Each page is matched to its NationalProjects entry by name; a page with no match
                // is skipped before a toggle is created.
                NationalProjects currentCategory = projectBase.NationalProjects.ProjetCategories.Find(nationalProjects => nationalProjects.name == category.CategoryId);

                if (currentCategory == null)
                {
                    continue;
                }

				UiProjectCategoryToggle toggleTransform = GetNewToggle();

                var currentCategoryLoader = Instantiate(category);
                currentCategoryLoader.CategoryToggle = toggleTransform;

				SetAnchors(currentCategoryLoader.gameObject);
                toggleTransform.CategoryContent = currentCategoryLoader.GetComponent<RectTransform>();
                currentCategoryLoader.LoadProjectViews(this);

                toggleTransform.CategoryLoader = currentCategoryLoader;
                toggleTransform.LoadCategory(currentCategory, currentCategoryLoader.gameObject);
                toggleTransform.CurrentToggle.isOn = isSetAsActiveToggle;
                toggleTransform.StateChanged(isSetAsActiveToggle);

                loadedCategories.Add(currentCategoryLoader);

                // A repeated id still gets its page instantiated and listed, but only the first
                // toggle is mapped.
                if (!categoriesDictionary.ContainsKey(category.CategoryId))
                {
                    categoriesDictionary.Add(currentCategoryLoader.CategoryId, toggleTransform);
                }

                if (isSetAsActiveToggle)
                {
                    CurrentCategory = currentCategoryLoader;
                    isSetAsActiveToggle = false;
                }
			}
		}

		if (projectsHierarchyView != null)
		{
			projectsHierarchyView.AddAvailableFilters(projectBase.ProjectsFiltersSettings);
		}
	}

	/// <summary>
	/// Parents the object under projectsPanel and pins it at the top-left with zero offset; a null
	/// object returns null, and an object without a RectTransform is still parented but returns
	/// null.
	/// </summary>
	private RectTransform SetAnchors(GameObject currentObject)
	{
		if (currentObject == null)
		{
			return null;
		}

		currentObject.transform.SetParent(projectsPanel);

		var currentTransform = currentObject.GetComponent<RectTransform>();

		if (currentTransform != null)
		{
			currentTransform.anchorMax = anchorPosition;
			currentTransform.anchorMin = anchorPosition;
			currentTransform.anchoredPosition = Vector2.zero;
			currentTransform.pivot = anchorPosition;
		}

		return currentTransform;
	}

	/// <summary>
	/// Each new toggle gets the projects panel as its master content, goes under categoriesPanel,
	/// and is registered with the shared toggle group.
	/// </summary>
	private UiProjectCategoryToggle GetNewToggle()
	{
		var newToggleTransform = Instantiate(categoryButtonPrefab);
		newToggleTransform.MasterContent = projectsPanel;
		newToggleTransform.transform.SetParent(categoriesPanel);

		newToggleTransform.CurrentToggle.group = toggleGroup;
		toggleGroup.RegisterToggle(newToggleTransform.CurrentToggle);

		return newToggleTransform;
	}
	#endregion

	/// <summary>
	/// Refreshes the slots panel on each GUI update tick.
	/// </summary>
	protected override void OnGuiUpdate()
	{
		slotsPanel.RefreshPanel();
	}
}
