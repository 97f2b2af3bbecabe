/*
 * Drives a Unity map camera that looks down at a horizontal map plane, handling both PC
 * mouse/keyboard and mobile touch input. Each Update runs a fixed pipeline: read the pointer,
 * start or end drags, select provinces or hover widgets by sphere-casts, move the look-at point
 * (target travel, drag velocity or arrow keys), keep it inside the world borders, apply zoom, then
 * recompute the visible ground extents and the GUI scale. The shared state is the look-at point
 * CurrPosition (kept at y = 0) and distanceAboveMap, which is both the zoom and the rigidbody's
 * offset back along the camera's forward axis. Border checks run before the extents are
 * recomputed, so they use the previous frame's sizes. The PC or mobile branch is chosen once in
 * Awake through runInMobile.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;


public class CameraController : MonoBehaviour {
    [SerializeField]
    Vector3 startCameraPosition;

    [SerializeField]
    float defaultDistanceAbove = 3f;
    [SerializeField]
    float cameraAngle = 75f;

    [SerializeField]
    float dragDistanceToHideMenu = 0.2f;
    [SerializeField]
    float scrollSpeedByZoomScale = 0.25f;
    [SerializeField]
    float zoomSpeedDeacceleration = 10f;
    [SerializeField]
    float arrowsMoveSpeed = 10f;
    /// <summary>
    /// Starts at -1 so the first GetCurrScale call always evaluates the curve, because the
    /// normalized zoom it is compared with is clamped to 0..1.
    /// </summary>
    float prevScrollGuiOnModFixNormal = -1f;

    /// <summary>
    /// Screen position where the drag started, with screen y stored in z so it lines up with the
    /// map's x/z axes; HandleDrag eases it toward the current pointer.
    /// </summary>
    Vector3 startDrag = Vector3.zero;
    /// <summary>
    /// Map position at drag start; Update compares it with CurrPosition to work out wasntScroll.
    /// </summary>
    Vector3 startDragPos = Vector3.zero;
    /// <summary>
    /// Per-frame drag offset in map units, computed in HandleDrag and turned into velocity by the
    /// camera-move methods.
    /// </summary>
    Vector3 dragMove = Vector3.zero;

    /// <summary>
    /// LimitCameraMove resets both flags to true each frame and clears one when the camera is past
    /// the north or south limit; while either is false, drag and target travel cannot push further
    /// along z.
    /// </summary>
    bool canDragUp = true;
    bool canDragDown = true;

    #region CameraSchemes

    [SerializeField]
    CameraSettings settingForPC = null;
    [SerializeField]
    CameraSettings settingForMobile = null;
    /// <summary>
    /// Per-platform tuning; CurrentCameraScheme picks the mobile or PC instance, although the PC
    /// move path and the mobile key-zoom fallback read settingForPC directly.
    /// </summary>
    [System.Serializable]
    public class CameraSettings {
        [Tooltip("Province gui scale by camera zoom")]
        public AnimationCurve provinceGuiScale;

        [Tooltip("Drag sensivity")]
        public float dragModyficator = 1f;
        [Tooltip("Speed of camer moving to province")]
        public float cameraMoveForce = 15f;
        [Tooltip("Camera drag force")]
        public float cameraMoveDrag = 0.1f;

        [Tooltip("Close zoom limit")]
        public float minScale = 1.0f;
        [Tooltip("Far zoom limit")]
        public float maxScale = 5.0f;
        [Tooltip("Zooming speed")]
        public float zoomSpeed = .1f;
        [Tooltip("Zoom wheel sensivity")]
        public float zoomStepModifier = 1f;
        [Tooltip("Moving to province min distance")]
        public float moveToMinDist = 0.1f;
        [Tooltip("Zooming pitch sensivity")]
        public float pitchZoomSensivity = 1f;

        /// <summary>
        /// Samples the GUI scale curve at a normalized zoom, where 0 is minScale and 1 is maxScale.
        /// </summary>
        public float GetCurrScale(float scale) {
            return provinceGuiScale.Evaluate(scale);
        }
    }

    /// <summary>
    /// Depends on runInMobile, which is set in Awake, so before Awake this returns the PC settings.
    /// </summary>
    public CameraSettings CurrentCameraScheme
    {
        get
        {
            if (runInMobile)
            {
                return settingForMobile;
            }

            return settingForPC;
        }
    }

    bool runInMobile = false;

    float provinceGuiScale = 0.3f;
    /// <summary>
    /// Caches the curve result and only re-evaluates it when the normalized zoom has changed since
    /// the last call; while the zoom is steady, the stored value is returned without sampling the
    /// curve.
    /// </summary>
    public float GetCurrScale()
    {
        if (ScrollGuiOnModFixNormal != prevScrollGuiOnModFixNormal)
        {
            provinceGuiScale = CurrentCameraScheme.GetCurrScale(ScrollGuiOnModFixNormal);
            prevScrollGuiOnModFixNormal = ScrollGuiOnModFixNormal;
        }

        return provinceGuiScale;
    }
    #endregion

    #region PostProcessingPC
    [SerializeField]
    MonoBehaviour ambitentOcclusion;
    public MonoBehaviour AmbitentOcclusion
    {
        get
        {
            return ambitentOcclusion;
        }
    }

    [SerializeField]
    MonoBehaviour colorCorrection;
    public MonoBehaviour ColorCorrection
    {
        get
        {
            return colorCorrection;
        }
    }
    #endregion

#region delegates
    public delegate void SelectMapProvince(ProvinceOnMap province, bool contex);
    /// <summary>
    /// Raised from ProvinceSelect with the selected province and whether the right button was
    /// released that frame.
    /// </summary>
    public SelectMapProvince OnSelectProvince;
#endregion

#region ProvinceGuiSize
    /// <summary>
    /// distanceAboveMap copied each frame by HandleGuiScale; the Normal field holds the same value
    /// mapped to 0..1, and prev holds the previous frame's copy.
    /// </summary>
    float scrollGuiOnModFix;
    float scrollGuiOnModFixNormal;
    float prevScrollGuiOnModFix;

    /// <summary>
    /// True whenever distanceAboveMap differed between the last two HandleGuiScale calls, so every
    /// step of a smooth zoom counts as a change.
    /// </summary>
    public bool ZoomWasChanged
    {
        get
        {
            return scrollGuiOnModFix != prevScrollGuiOnModFix;
        }
    }
#endregion
#region time

    float cameraTime = 0f;

#endregion

#region 2Axis drags

    /// <summary>
    /// True while the camera is within dragDistanceToHideMenu of where the last drag started;
    /// province selection on release depends on it.
    /// </summary>
    bool wasntScroll;

    /// <summary>
    /// StarDraging sets both flags; CheckIfCameraIsOutsideWorld clears only X, and a release, a
    /// focus loss, a pause or a side jump clears both.
    /// </summary>
    bool dragNowX;
    bool dragNowY;
    bool DragNowBothAxis
    {
        get
        {
            return dragNowX || dragNowY;
        }
    }
    public void EndDragBothAxis()
    {
        dragNowX = false;
        dragNowY = false;
    }

#endregion

#region Camera

    [SerializeField]
    Camera cam = null;
    public Camera Cam
    {
        get
        {
            return cam;
        }
    }

    ProvinceOnMap selectedProvince;
    public ProvinceOnMap SelectedProvince
    {
        get
        {
            return selectedProvince;
        }
    }

    GlobalPlayer selectedPlayer;
    /// <summary>
    /// Derived from the selected province each time it is read: null when there is no province or
    /// it has no player province, otherwise that province's owner.
    /// </summary>
    public GlobalPlayer SelectedPlayer
    {
        get
        {
            if (SelectedProvince == null || SelectedProvince.PlayerProv == null)
            {
                return null;
            }

            return SelectedProvince.PlayerProv.Owner;
        }
    }

    PlayerProvince selectedPlayerProvince;
    public PlayerProvince SelectedPlayerProvince
    {
        get
        {
            return selectedPlayerProvince;
        }
    }

    

    public bool WasntScroll
    {
        get
        {
            return wasntScroll;
        }
    }

    public float ScrollGuiOnModFix
    {
        get
        {
            return scrollGuiOnModFix;
        }
    }

    public float ScrollGuiOnModFixNormal
    {
        get
        { 
            return scrollGuiOnModFixNormal;
        }
    }

    /// <summary>
    /// Each of these three properties accepts either the left or the right button.
    /// </summary>
    public bool MouseClicked
    {
        get
        {
            return Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1);
        }
    }

    public bool MouseReleased
    {
        get
        {
            return Input.GetKeyUp(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse1);
        }
    }

    public bool MouseHold
    {
        get
        {
           return Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse1);
        }
    }

    /// <summary>
    /// Compares the per-frame drag offset in map units, not the total distance dragged.
    /// </summary>
    public bool CameraDrag
    {
        get
        {
            return dragMove.magnitude > dragDistanceToHideMenu;
        }
    }

    /// <summary>
    /// The ground point the camera looks at. Every move method forces y back to 0; distanceAboveMap
    /// is how far the body sits behind this point along the camera's forward axis.
    /// </summary>
    Vector3 position = Vector3.zero;
    float distanceAboveMap = 3f;

    Vector3 mousePosition = Vector3.zero;
    Vector3 pressMousePosition = Vector3.zero;

    /// <summary>
    /// Speed multiplier for drags and arrow keys, recalculated in HandleZoom so the camera pans
    /// faster when zoomed out.
    /// </summary>
    float scrollingScale = 1.0f;

    /// <summary>
    /// Velocity in map units per second, damped by cameraMoveDrag every frame and cleared on an
    /// axis when a border is hit.
    /// </summary>
    Vector3 cameraMoveSpeed = Vector3.zero;

    /// <summary>
    /// Ground-plane extents of the visible area measured from CurrPosition, written by
    /// HandleCameraFrustrumSize and used as margins by the border checks.
    /// </summary>
    float sizeUp = 1.0f;
    float sizeDown = 1.0f;
    float sizeHorizontalHalf = 1.0f;
    /// <summary>
    /// Viewport points: bottom-left (0,0), top-left (0,1) and bottom-right (1,0).
    /// </summary>
    static Vector3[] edges = new Vector3[]
        {
            new Vector3(0f, 0f, 0f),
            new Vector3(0f, 1f, 0f),
            new Vector3(1f, 0f, 0f),
        };

    #region private
    public Vector3 CurrPosition
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    /// <summary>
    /// SetTarget stores y as distanceAboveMap, while the move code works on the ground plane.
    /// </summary>
    Vector3 target = Vector3.zero;
    public Vector3 TargetPosition
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    bool goToTargetPosition;
    public bool GoToTargetPosition
    {
        get
        {
            return goToTargetPosition;
        }
        private set
        {
            goToTargetPosition = value;
        }
    }

    /// <summary>
    /// desiredZoomSize is the requested distanceAboveMap, clamped in HandleZoom;
    /// pressedMouseWasMove is true once the pointer has moved more than minMoveDistanceToClick
    /// pixels since the last press.
    /// </summary>
    float desiredZoomSize;
    float timeOnTargetPos;
    bool pressedMouseWasMove;

    Rigidbody body;
    #region mobileSupport
    float pitchScrollBeginigTouchDistance;
    float pitchScrollBeginigZoom;
    #endregion

    /// <summary>
    /// Horizontal plane at y = 0, built in Awake and hit by the viewport rays that measure the
    /// visible extents.
    /// </summary>
    Plane mapPlane;
    #endregion


    #region Hover Objects
    /// <summary>
    /// previousHoveredObject is set from currentHoveredObject at the end of each hover pass, so
    /// comparing the two detects when the hover enters or leaves an object.
    /// </summary>
    Transform currentHoveredObject = null;
    Transform previousHoveredObject = null;
    float hoveredObjectPressTime = 0f;
    #endregion
    #region ClickObjects
    /// <summary>
    /// The radius is interpolated between these two values by the normalized zoom in
    /// GetSphareCastRadius.
    /// </summary>
    [SerializeField]
    float sphareCastRadiusIconsMin = 0.01f;
    [SerializeField]
    float sphareCastRadiusIconsMax = 0.04f;
    [SerializeField]
    string provinceWidetTag = "ProvinceWidget";
    /// <summary>
    /// Measured in screen pixels; if the pointer moves further than this between press and release,
    /// the release is not treated as a click.
    /// </summary>
    [SerializeField]
    float minMoveDistanceToClick = 1f;


    /// <summary>
    /// Seconds a touch must stay on a widget before HandleMobileHoverOn treats it as a long press.
    /// </summary>
    [SerializeField]
    float mobileTimeToShowContexMenu = 0.5f;
    #endregion

    /// <summary>
    /// The pointer data is created on first use and the result list is reused; the two touch flags
    /// are refreshed by IsPointerOverUIObject and read by HandlePitchScroll.
    /// </summary>
    PointerEventData eventDataCurrentPosition;
    List<RaycastResult> uiRaycastResults = new List<RaycastResult>();
    bool firstTouchHitUI = false;
    bool secondTouchHitUi = false;
    
    /// <summary>
    /// Holds IsUIHit as recorded at the end of the previous HandleProvinceSelect call, so a release
    /// is judged by where the pointer was on the frame before it.
    /// </summary>
    bool prevUiHit = false;
    /// <summary>
    /// On mobile this raycasts the touches and also updates firstTouchHitUI and secondTouchHitUi as
    /// a side effect.
    /// </summary>
    public bool IsUIHit
    {
        get
        {
            if (!runInMobile)
            {
                return EventSystem.current.IsPointerOverGameObject();
            }
            else
            {
                return IsPointerOverUIObject();
            }
        }
    }
    #endregion

    /// <summary>
    /// Falls back to 0 when there are no touches.
    /// </summary>
    public int OneTouchId
    {
        get
        {
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).fingerId;
            }
            return 0;
        }
    }

    /// <summary>
    /// Starts travel toward pos, which HandleCameraMove or HandleCameraMoveOnMobiles carries out; a
    /// drag start or an arrow key cancels it.
    /// </summary>
    public void SetTarget(Vector3 pos)
    {
        TargetPosition = new Vector3(pos.x, distanceAboveMap, pos.z);
        GoToTargetPosition = true;
        timeOnTargetPos = 0f;

        SoundsManager soundManager = GlobalManager.Instance.SoundManager;
        if (soundManager != null)
        {
            soundManager.PlaySound(soundManager.CameraSnapSound);
        }
    }

    /// <summary>
    /// The y set here is zeroed by the next camera-move pass.
    /// </summary>
    public void SetPosition(Vector3 pos)
    {
        CurrPosition = new Vector3(pos.x, distanceAboveMap, pos.z);
    }

    public void RefreshProvinceSelection()
    {
        if (selectedProvince != null)
        {
            selectedProvince.Select();
        }
    }

    public void SelectProvince(ProvinceOnMap prov, float time)
    {
        StartCoroutine(SelectProvinceAfterTime(prov, time));
    }

    /// <summary>
    /// Ignores null and the province that is already selected. prov.PlayerProv must not be null,
    /// because its Owner is read. Unlike ProvinceSelect, this method plays no sound, raises no
    /// event and does not redraw the context view.
    /// </summary>
    public void SelectProvince(ProvinceOnMap prov)
    {
        if (selectedProvince != prov && prov != null)
        {
            if (selectedProvince != null)
            {
                selectedProvince.Deselect();
            }
            selectedProvince = prov;
            selectedPlayerProvince = selectedProvince.PlayerProv;
            selectedPlayer = selectedProvince.PlayerProv.Owner;
            selectedProvince.Select();
        }
    }

    /// <summary>
    /// Ending the drag and restarting it while the button is still held resets startDrag to the
    /// current pointer with a zero offset, so the old drag offset is not applied after the jump.
    /// </summary>
    public void JumpToEastSideOfMap(WorldBorders worldBorders)
    {
        Vector3 pos = CurrPosition;
        EndDragBothAxis();
        pos.x = worldBorders.EastWorldBorder.position.x;
        CurrPosition = pos;
        SetBodyPosition();

        if (MouseHold)
        {
            StarDraging();
        }
    }

    public void JumpToWestSideOfMap(WorldBorders worldBorders)
    {
        Vector3 pos = CurrPosition;
        EndDragBothAxis();
        pos.x = worldBorders.WestWorldBorder.position.x;
        CurrPosition = pos;
        SetBodyPosition();

        if (MouseHold)
        {
            StarDraging();
        }
    }

    /// <summary>
    /// Registers with GlobalManager and chooses the platform before anything reads
    /// CurrentCameraScheme, then sets the camera pitch and builds the ground plane.
    /// </summary>
    protected void Awake()
    {
        GlobalManager.Instance.camSelector = this;

        runInMobile = GlobalManager.Instance.IsRunningOnMobile();

        body = GetComponent<Rigidbody>();

        distanceAboveMap = defaultDistanceAbove;

        transform.position = startCameraPosition;

        cam.transform.eulerAngles = new Vector3(cameraAngle, 0f, 0f);

        mapPlane = new Plane(Vector3.up, 0f);

        if (runInMobile)
        {
            Cam.depthTextureMode = DepthTextureMode.None;
        }
    }

    /// <summary>
    /// Returns true in every case, so the checks that use it never block camera input.
    /// </summary>
    bool GuiAllowToCameraOperation
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Consulted by HandleProvinceSelect only outside the actual game stage.
    /// </summary>
    bool ScenarioAllowToSelectCountries
    {
        get
        {
            return !GlobalManager.Instance.Scenario.CountriesCanBeSelectedOnlyFromSugestList;
        }
    }

    /// <summary>
    /// The camera's orthographic size becomes the initial requested distance, which HandleZoom
    /// later clamps. The look point is the camera position with y dropped, not the point where its
    /// view ray meets the ground.
    /// </summary>
    protected void Start () {
        desiredZoomSize = cam.orthographicSize;

        Vector3 pos = cam.transform.position;
        pos.y = 0;
        CurrPosition = pos;

        body.MovePosition(pos - cam.transform.forward * distanceAboveMap);
    }

    /// <summary>
    /// Normalizes the distance into 0..1; for example, with minScale 1, maxScale 5 and a distance
    /// of 3, (3-1)/(5-1) = 0.5.
    /// </summary>
    void HandleGuiScale()
    {
        prevScrollGuiOnModFix = scrollGuiOnModFix;
        scrollGuiOnModFix = distanceAboveMap;
        scrollGuiOnModFixNormal = Mathf.Clamp01((scrollGuiOnModFix - CurrentCameraScheme.minScale) / (CurrentCameraScheme.maxScale - CurrentCameraScheme.minScale));
    }

    /// <summary>
    /// Ending the drag here stops a drag from continuing from a stale start point when focus
    /// returns.
    /// </summary>
    protected void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            EndDragBothAxis();
        }
    }

    protected void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            EndDragBothAxis();
        }
    }
    

    protected void Update () {
        mousePosition = Input.mousePosition;
        if(MouseClicked)
        {
            pressMousePosition = mousePosition;
        }
        // Measured against the latest press position; before any press this is the screen origin.
        pressedMouseWasMove = (mousePosition - pressMousePosition).magnitude > minMoveDistanceToClick;

        // Uses the start point of the most recent drag, which is the zero vector until the first
        // drag begins.
        wasntScroll = (startDragPos - CurrPosition).magnitude < dragDistanceToHideMenu;

        // A press starts a drag here; on release HandleProvinceSelect ends it, after the selection
        // check has used wasntScroll.
        HandleStartOfDraging();
        HandleProvinceSelect();

        HandleDrag();
        if(!runInMobile)
        {
            HandleCameraMove();
        }
        else
        {
            HandleCameraMoveOnMobiles();
        }
        // The border checks run after movement but before HandleCameraFrustrumSize, so they use
        // the previous frame's visible extents.
        LimitCameraMove();
        CheckIfCameraIsOutsideWorld();

        HandleScroll();
        HandleZoom();

        //for gui scaling and camera drag
        HandleCameraFrustrumSize();

        HandleGuiScale();

        HandleContextMenu();
    }
    
    /// <summary>
    /// On PC a right-button release opens the circular menu; on mobile the slash key or a first
    /// touch with more than one tap does.
    /// </summary>
    void HandleContextMenu()
    {
        if(!runInMobile)
        {
            if(Input.GetKeyUp(KeyCode.Mouse1))
            {
                UnityUiRoot.Instance.TryShowCircularMenu();
            }
        }
        else
        {
            if(Input.GetKeyUp(KeyCode.Slash) ||
               (Input.touchCount > 0 &&
                Input.touches[0].tapCount > 1))
            {
                UnityUiRoot.Instance.TryShowCircularMenu();
            }
        }
    }

    /// <summary>
    /// Casts three viewport-corner rays onto the ground plane. sizeUp is the z distance to where
    /// the top-left ray lands, sizeDown is the z distance to the bottom-left landing point, and
    /// sizeHorizontalHalf is half the x gap between the top-left and bottom-right landing points.
    /// For example, with CurrPosition.z = 2, top-left at (-4,0,10) and bottom-right at (3,0,-2),
    /// sizeUp = 8 and sizeHorizontalHalf = 3.5.
    /// </summary>
    void HandleCameraFrustrumSize()
    {
        float dist = 0f;

        Ray RayToUp = cam.ViewportPointToRay(edges[0]);
        Ray RayToDown = cam.ViewportPointToRay(edges[1]);
        Ray RayToRight = cam.ViewportPointToRay(edges[2]);

        mapPlane.Raycast(RayToUp, out dist);
        Vector3 worldPosUp = RayToUp.GetPoint(dist);

        mapPlane.Raycast(RayToDown, out dist);
        Vector3 worldPosDown = RayToDown.GetPoint(dist);

        mapPlane.Raycast(RayToRight, out dist);
        Vector3 worldPosRight = RayToRight.GetPoint(dist);

        sizeUp = Mathf.Abs(CurrPosition.z - worldPosDown.z);
        sizeDown = Mathf.Abs(CurrPosition.z - worldPosUp.z);
        sizeHorizontalHalf = Mathf.Abs(worldPosDown.x - worldPosRight.x) * 0.5f;
    }

    IEnumerator SelectProvinceAfterTime(ProvinceOnMap prov, float time)
    {
        yield return new WaitForSeconds(time);
        SelectProvince(prov);
    }

    /// <summary>
    /// Uses unscaled time, so target travel and velocity keep working when the game's time scale is
    /// zero. After the target or drag step, arrow input can overwrite velocity per axis, and then
    /// damping and integration run.
    /// </summary>
    void HandleCameraMove()
    {
        CameraSettings setting = settingForPC;
        float dt = Time.unscaledDeltaTime;

        if (!DragNowBothAxis)
        {
            if (GoToTargetPosition)
            {
                Vector3 targetPos = GetTargetPostion();
                Vector3 move = targetPos - CurrPosition;
                Vector3 normMove = move.normalized;
                // Dot of the move with its own normalized vector is its length; a zero move gives
                // 0.
                float d = Vector3.Dot(move, normMove);

                // At the north or south limit, travel is reduced to x only: d becomes the x gap
                // and the z change from MoveTowards is reverted below.
                if (!canDragUp || !canDragDown)
                {
                    d = Mathf.Abs(move.x);
                    move.x = 0;
                    normMove = move.normalized;
                }

                // Zeroing the velocity keeps leftover drag inertia from adding to the travel.
                cameraMoveSpeed = Vector3.zero;

                Vector3 pos = CurrPosition;
                pos = Vector3.MoveTowards(pos, targetPos , setting.cameraMoveForce * Time.unscaledDeltaTime);

                if (!canDragUp || !canDragDown)
                {
                    pos.z = CurrPosition.z;
                }

                CurrPosition = pos;

                if (d < setting.moveToMinDist)
                {
                    GoToTargetPosition = false;
                }
            }
        }
        else
        {
            cameraMoveSpeed = Vector3.zero;

            if (dragNowX)
            {
                // Drag velocity is the drag offset times dragModyficator. Along z it only applies
                // beyond a ±0.1 dead zone and only toward a border the camera is allowed to
                // approach.
                cameraMoveSpeed.x = dragMove.x * setting.dragModyficator;
            }

            if(dragNowY)
            {
                if (dragMove.z > 0.1f && canDragUp)
                {
                    cameraMoveSpeed.z = dragMove.z * setting.dragModyficator;
                }
                else if (dragMove.z < -0.1f && canDragDown)
                {
                    cameraMoveSpeed.z = dragMove.z * setting.dragModyficator;
                }
            }
        }

        HandleArrowsMove();

        // Keeps (1 - cameraMoveDrag) of the velocity per frame; with 0.1, a speed of 10 drops to 9
        // and then 8.1, so the decay depends on frame rate.
        cameraMoveSpeed -= cameraMoveSpeed * setting.cameraMoveDrag ;
        CurrPosition += cameraMoveSpeed * dt;
        position.y = 0f;
        SetBodyPosition();
    }
    /// <summary>
    /// Places the body distanceAboveMap behind the look point along the camera's forward axis,
    /// which keeps CurrPosition at the center of the view at any zoom.
    /// </summary>
    void SetBodyPosition()
    {
        body.MovePosition(CurrPosition - cam.transform.forward * distanceAboveMap);
    }

    /// <summary>
    /// Skipped while the save window is visible. A nonzero axis overwrites that velocity component,
    /// scaled by zoom, and cancels target travel.
    /// </summary>
    void HandleArrowsMove()
    {
        UiSaveWindow saveWindow = UnityUiRoot.Instance.SaveWindow;
        if(saveWindow != null && saveWindow.IsWindowVisible)
        {
            return;
        }

        float vertical = 0f;
        float horizontal = 0f;

        vertical = Input.GetAxis("Vertical");
        horizontal = Input.GetAxis("Horizontal");

        if (horizontal != 0)
        {
            GoToTargetPosition = false;
            cameraMoveSpeed.x = horizontal * arrowsMoveSpeed * scrollingScale;
        }
        if (vertical != 0)
        {
            GoToTargetPosition = false;
            cameraMoveSpeed.z = vertical * arrowsMoveSpeed * scrollingScale;
        }
    }

    /// <summary>
    /// Arrow input is read first here, so a one-finger drag overwrites it. Target travel checks the
    /// stop distance before moving and heads to TargetPosition directly, without the wrap-around
    /// choice used on PC.
    /// </summary>
    void HandleCameraMoveOnMobiles()
    {
        HandleArrowsMove();

        CameraSettings setting = CurrentCameraScheme;
        float dt = Time.deltaTime;

        if (!DragNowBothAxis)
        {
            if (GoToTargetPosition)
            {
                Vector3 move = TargetPosition - CurrPosition;
                Vector3 normMove = move.normalized;
                float d = Vector3.Dot(move, normMove);

                if(d < setting.moveToMinDist)
                {
                    GoToTargetPosition = false;
                }

                CurrPosition = Vector3.MoveTowards(CurrPosition, TargetPosition, setting.cameraMoveForce * Time.unscaledDeltaTime);
            }
        }
        else
        {
            // Only single-finger drags pan; with two fingers the existing velocity just keeps
            // decaying.
            if (Input.touchCount == 1)
            {
                cameraMoveSpeed = Vector3.zero;
                cameraMoveSpeed.x = dragMove.x * setting.dragModyficator;
                cameraMoveSpeed.z = dragMove.z * setting.dragModyficator;
            }
        }

        cameraMoveSpeed -= cameraMoveSpeed * setting.cameraMoveDrag;
        CurrPosition += cameraMoveSpeed * dt;
        position.y = 0f;
        SetBodyPosition();
    }

    void HandleStartOfDraging()
    {
        // A drag only starts on a press that is not over UI.
        if (MouseClicked && !IsUIHit && GuiAllowToCameraOperation)
        {
            StarDraging();
        }
    }

    void StarDraging()
    {
        startDrag.x = mousePosition.x;
        startDrag.z = mousePosition.y;
        startDragPos = CurrPosition;
        dragMove = Vector3.zero;
        GoToTargetPosition = false;

        dragNowX = true;
        dragNowY = true;
    }

    /// <summary>
    /// Offset = (start - pointer) × cameraMoveDrag × scrollingScale; for example, start x 500,
    /// pointer 600, factor 0.1 and scale 1 give -10, so the map follows the pointer. The start
    /// point then eases toward the pointer, which shrinks the offset once the pointer stops.
    /// </summary>
    void HandleDrag()
    {
        if (DragNowBothAxis)
        {
            dragMove.x = (startDrag.x - mousePosition.x) * CurrentCameraScheme.cameraMoveDrag * scrollingScale;
            dragMove.z = (startDrag.z - mousePosition.y) * CurrentCameraScheme.cameraMoveDrag * scrollingScale;

            startDrag.x = Mathf.Lerp(startDrag.x, mousePosition.x, zoomSpeedDeacceleration * Time.deltaTime);
            startDrag.z = Mathf.Lerp(startDrag.z, mousePosition.y, zoomSpeedDeacceleration * Time.deltaTime);
        }
    }

    /// <summary>
    /// Larger when zoomed out; with the defaults and a normalized zoom of 0.5 the radius is 0.025.
    /// The zoom value comes from the previous frame's HandleGuiScale.
    /// </summary>
    float GetSphareCastRadius()
    {
        return Mathf.Lerp(sphareCastRadiusIconsMin, sphareCastRadiusIconsMax, ScrollGuiOnModFixNormal);
    }

    /// <summary>
    /// Acts only on a release. Selection needs permission for the current stage, either no large
    /// scroll or no active target travel, a pointer that stayed within the click distance, and no
    /// UI under the pointer on the previous frame. Any active drag ends on release whether or not a
    /// province is picked.
    /// </summary>
    void HandleProvinceSelect()
    {
        if (MouseReleased)
        {
            RaycastHit hit;
            bool needShowContextMenu = Input.GetKeyUp(KeyCode.Mouse1);

            bool allowToSelectProv = true;
            if (GlobalManager.Instance.gameStage == GlobalManager.GameStage.actualyGame)
            {
                allowToSelectProv = GuiAllowToCameraOperation;
            }
            else
            {
                allowToSelectProv = ScenarioAllowToSelectCountries;
            }

            if (allowToSelectProv)
            {
                if (wasntScroll || !GoToTargetPosition)
                {
                    if (!pressedMouseWasMove && !prevUiHit)
                    {
                        if (UnityUiRoot.Instance != null && !prevUiHit)
                        {
                            UnityUiRoot.Instance.Tooltip.CurrentObject = null;
                            UnityUiRoot.Instance.Tooltip.Hide();
                        }

                        // Casts 100 units against every layer except layer 8, which the widget
                        // hover casts use exclusively.
                        if (Physics.SphereCast(cam.ScreenPointToRay(mousePosition), GetSphareCastRadius(), out hit, 100f, ~(1 << 8)))
                        {
                            // A right-button release keeps circular menus open so the context menu
                            // can show.
                            if (!needShowContextMenu)
                            {
                                UiCircleMenu.HideAllMenus();
                            }

                            // The ProvinceOnMap component is looked up on the hit collider first
                            // and then on its parent.
                            if (hit.collider.tag == "PROVINCES")
                            {
                                ProvinceOnMap mapProv = hit.collider.GetComponent<ProvinceOnMap>();
                                //the province component may sit on the collider's parent
                                if (mapProv == null && hit.collider.transform.parent != null)
                                {
                                    mapProv = hit.collider.transform.parent.GetComponent<ProvinceOnMap>();
                                }
                                if (mapProv != null)
                                {
                                    ProvinceSelect(mapProv);
                                }
                            }

                        }
                    }
                }
            }

            //end drag
            if (DragNowBothAxis)
            {
                EndDragBothAxis();
            }
        }

        // Recorded after the release handling, so the next frame's release check sees this frame's
        // UI state.
        prevUiHit = IsUIHit;

        if(!runInMobile)
        {
            HandleHoverOn();
        }
        else
        {
            HandleMobileHoverOn();
        }
    }

    /// <summary>
    /// Hovers only layer-8 colliders tagged ProvinceWidget. On a change of object, the new one gets
    /// OnHoverIn before the old one gets OnHoverOut, and a press passes OnClick to the hovered
    /// object. A miss sends OnHoverOut once, since previousHoveredObject then becomes null. While
    /// the pointer is over UI, the hover state is kept as it is.
    /// </summary>
    void HandleHoverOn()
    {
        if (!IsUIHit)
        {
            RaycastHit hit;
            var mask = 1 << 8;
            if (Physics.SphereCast(cam.ScreenPointToRay(mousePosition), GetSphareCastRadius(), out hit, 100f, mask))
            {
                if (hit.collider.tag == "ProvinceWidget")
                {
                    currentHoveredObject = hit.transform;

                    if (previousHoveredObject != currentHoveredObject)
                    {
                        BaseHoveClickObject hoveClassObj = currentHoveredObject.GetComponent<BaseHoveClickObject>();
                        if (hoveClassObj != null)
                        {
                            hoveClassObj.OnHoverIn();
                        }
                        if (previousHoveredObject != null)
                        {
                            hoveClassObj = previousHoveredObject.GetComponent<BaseHoveClickObject>();
                            if (hoveClassObj != null)
                            {
                                hoveClassObj.OnHoverOut();
                            }
                        }
                    }

                    if (MouseClicked)
                    {
                        BaseHoveClickObject hoveClassObj = currentHoveredObject.GetComponent<BaseHoveClickObject>();
                        if (hoveClassObj != null)
                        {
                            hoveClassObj.OnClick();
                        }
                    }
                }
                else
                {
                    currentHoveredObject = null;
                }
            }
            else
            {
                currentHoveredObject = null;
                if (previousHoveredObject != null)
                {
                    BaseHoveClickObject hoveClassObj = previousHoveredObject.GetComponent<BaseHoveClickObject>();
                    if (hoveClassObj != null)
                    {
                        hoveClassObj.OnHoverOut();
                    }
                }
            }
        }

        previousHoveredObject = currentHoveredObject;
    }

    /// <summary>
    /// Touch version of hover. A press immediately clicks and hovers widgets without a click
    /// tooltip, and un-hovers the previous one. Widgets with a click tooltip show it after a hold
    /// longer than mobileTimeToShowContexMenu, or take OnClick on a shorter release. A miss leaves
    /// currentHoveredObject as it was.
    /// </summary>
    void HandleMobileHoverOn()
    {
        if (!IsUIHit)
        {
            RaycastHit hit;
            var mask = 1 << 8;
            if (Physics.SphereCast(cam.ScreenPointToRay(mousePosition), GetSphareCastRadius(), out hit, 100f, mask))
            {
                if (hit.collider.tag == "ProvinceWidget")
                {
                    currentHoveredObject = hit.transform;

                    BaseHoveClickObject hoveClassObj = currentHoveredObject.GetComponent<BaseHoveClickObject>();

                    // The press, hold and release branches are exclusive, so on the press frame
                    // only the first branch runs even though the button also counts as held.
                    if (MouseClicked)
                    {
                        if (hoveClassObj != null && !hoveClassObj.HaveClickTooltip)
                        {
                            hoveClassObj.OnClick();
                            hoveClassObj.OnHoverIn();
                        }

                        if (previousHoveredObject != null)
                        {
                            hoveClassObj = previousHoveredObject.GetComponent<BaseHoveClickObject>();
                            if (hoveClassObj != null)
                            {
                                hoveClassObj.OnHoverOut();
                            }
                        }

                        hoveredObjectPressTime = 0f;
                    }
                    else if (MouseHold)
                    {
                        hoveredObjectPressTime += Time.deltaTime;
                        if (hoveredObjectPressTime > mobileTimeToShowContexMenu)
                        {
                            if (hoveClassObj != null && hoveClassObj.HaveClickTooltip)
                            {
                                hoveClassObj.OnHoverIn();
                            }
                        }
                    }
                    else if (MouseReleased)
                    {
                        if (hoveredObjectPressTime > mobileTimeToShowContexMenu)
                        {
                            if (hoveClassObj != null && hoveClassObj.HaveClickTooltip)
                            {
                                hoveClassObj.OnHoverIn();
                            }
                        }
                        else
                        {
                            if (hoveClassObj != null && hoveClassObj.HaveClickTooltip)
                            {
                                hoveClassObj.OnClick();
                            }
                        }
                    }
                }
                else
                {
                    currentHoveredObject = null;
                }
            }
        }

        previousHoveredObject = currentHoveredObject;
    }

    /// <summary>
    /// Only provinces with an owning player can be selected. Changing the selection deselects the
    /// old province and redraws the context view. The click sound, Select and the OnSelectProvince
    /// event run even when the same province is clicked again.
    /// </summary>
    void ProvinceSelect(ProvinceOnMap mapProvince)
    {
        bool needShowContextMenu = Input.GetKeyUp(KeyCode.Mouse1);

        //prevent selection without owners

        if (mapProvince != null && mapProvince.PlayerProv != null && mapProvince.PlayerProv.Owner != null)
        {
            if (mapProvince != selectedProvince)
            {
                if (selectedProvince != null)
                {
                    selectedProvince.Deselect();
                }
                selectedProvince = mapProvince;
                if (selectedProvince.PlayerProv != null)
                {
                    selectedPlayerProvince = mapProvince.PlayerProv;
                    selectedPlayer = selectedProvince.PlayerProv.Owner;
                }

                GlobalManager.Instance.WorldData.MapContextView.DrawContext();
            }

            SoundsManager soundManager = GlobalManager.Instance.SoundManager;
            if (soundManager != null)
            {
                soundManager.PlaySound(soundManager.ProvinceClickSound);
            }

            selectedProvince.Select();

            if (OnSelectProvince != null)
            {
                OnSelectProvince(selectedProvince, needShowContextMenu);
            }
        }
    }
    /// <summary>
    /// Scrolling the wheel up lowers the requested distance, which zooms in, and the wheel is
    /// ignored over UI. When the wheel is idle, the plus or minus keys change the request by 0.4
    /// per second times zoomStepModifier.
    /// </summary>
    void HandleScroll()
    {
        if (!runInMobile)
        {
            float axisScroll = Input.GetAxis("Mouse ScrollWheel");
            float customScroll = 0f;

            if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.Equals))
            {
                customScroll = 0.4f  * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus))
            {
                customScroll -= 0.4f * Time.deltaTime;
            }

            if (axisScroll != 0 && !IsUIHit)
            {
                desiredZoomSize -= (axisScroll * (CurrentCameraScheme.zoomStepModifier));
            }
            else if(customScroll != 0)
            {
                desiredZoomSize -= (customScroll * (CurrentCameraScheme.zoomStepModifier ));
            }
        }
        else //run on mobile
        {
            HandlePitchScroll();
        }
    }

    /// <summary>
    /// A pinch runs only when neither finger was over UI as of the latest IsUIHit call this frame.
    /// Otherwise the plus and minus keys act as a wheel, using the PC zoom step.
    /// </summary>
    void HandlePitchScroll()
    {
        if(Input.touchCount == 2 && !firstTouchHitUI && !secondTouchHitUi)
        {
            Touch touchZero = Input.GetTouch (0);
            Touch touchOne = Input.GetTouch (1);

            // Turns pixel distances into screen-relative units; on a 1920×1080 screen the unit is
            // 1/1500, so fingers spreading 30 px lower the requested distance by 0.02 ×
            // pitchZoomSensivity.
            float unit = 1f / ((Screen.width + Screen.height) * 0.5f);
            //it zoom only if touch was began not in elements

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            desiredZoomSize += deltaMagnitudeDiff * unit * CurrentCameraScheme.pitchZoomSensivity;
        }
        else //fake wheel zoooom
        {
            float customScroll = 0f;
            if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.Equals))
            {
                customScroll = 0.4f  * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus))
            {
                customScroll -= 0.4f * Time.deltaTime;
            }
            if (customScroll != 0)
            {
                desiredZoomSize -= (customScroll * (settingForPC.zoomStepModifier));
            }
        }
    }

    /// <summary>
    /// Clamps the request to minScale..maxScale. On PC the distance eases toward it by zoomSpeed ×
    /// deltaTime of the gap per frame; on mobile it snaps.
    /// </summary>
    void HandleZoom()
    {
        CameraSettings setting = CurrentCameraScheme;

        if (desiredZoomSize > setting.maxScale)
        {
            desiredZoomSize = setting.maxScale;
        }
        else if (desiredZoomSize < setting.minScale)
        {
            desiredZoomSize = setting.minScale;
        }

        // Uses the distance before this frame's zoom step. With 0.25, minScale 1 and maxScale 5, a
        // distance of 1 gives 0.25, 3 gives 0.55 and 5 gives 0.85.
        scrollingScale = scrollSpeedByZoomScale + (((distanceAboveMap - setting.minScale) / setting.maxScale) * (1f - scrollSpeedByZoomScale));

        if(!runInMobile)
        {
            distanceAboveMap = Mathf.Lerp(distanceAboveMap, desiredZoomSize, setting.zoomSpeed * Time.deltaTime);
        }
        else
        {
            distanceAboveMap = desiredZoomSize;
        }

        
    }

    /// <summary>
    /// The north limit is the north border minus sizeUp and the south limit is the south border
    /// plus sizeDown. Past a limit the camera is pulled back by 10% of the overshoot per frame
    /// (limit 20, z 22 gives 21.8), its z velocity is zeroed and that drag direction is blocked.
    /// Nothing is limited without a WorldBorders instance.
    /// </summary>
    void LimitCameraMove()
    {
        WorldBorders borders = WorldBorders.Instance;

        Vector3 pos = CurrPosition;

        Vector3 cameraMoveSpeed1 = cameraMoveSpeed;

        canDragUp = true;
        canDragDown = true;

        if (borders != null)
        {
            float limZup = borders.NorthWorldBorder.position.z - sizeUp;
            float limZDown = borders.SouthWorldBorder.position.z + sizeDown;

            if (pos.z > limZup)
            {
                pos.z -= (pos.z - limZup) * 0.1f;
                cameraMoveSpeed1.z = 0;
                canDragUp = false;
            }
            else if (pos.z < limZDown)
            {
                pos.z += (limZDown - pos.z) * 0.1f;
                cameraMoveSpeed1.z = 0;
                canDragDown = false;
            }
        }

        CurrPosition = pos;
        cameraMoveSpeed = cameraMoveSpeed1;
    }

    /// <summary>
    /// Once the look point passes the east or west border by more than half the visible width, it
    /// is placed at that border's x, its x velocity is zeroed and the x drag stops.
    /// </summary>
    void CheckIfCameraIsOutsideWorld()
    {
        WorldBorders borders = WorldBorders.Instance;

        float orthographicSize = cam.orthographicSize;
        Vector3 pos = CurrPosition;
        Vector3 cameraMoveSpeed1 = cameraMoveSpeed;

        if (borders !=null)
        {
            if (pos.x > borders.EastWorldBorder.position.x + sizeHorizontalHalf)
            {
                pos.x = borders.EastWorldBorder.position.x;
                cameraMoveSpeed1.x = 0;
                dragNowX = false;
            }
            else if (pos.x < borders.WestWorldBorder.position.x - sizeHorizontalHalf)
            {
                pos.x = borders.WestWorldBorder.position.x;
                cameraMoveSpeed1.x = 0;
                dragNowX = false;
            }
        }

        CurrPosition = pos;
        cameraMoveSpeed = cameraMoveSpeed1;
    }

    /// <summary>
    /// Picks the shorter way around a world that wraps horizontally. With HorizontMin 0 and width
    /// 100, the thresholds are 25 and 75: a camera at x 10 heading to 90 aims at -10 instead, and a
    /// camera at 90 heading to 10 aims at 110.
    /// </summary>
    Vector3 GetTargetPostion()
    {
        WorldBorders borders = WorldBorders.Instance;
        if(borders == null)
        {
            return TargetPosition;
        }

        float horizontThreshold = borders.HorizontMin + borders.WorldWidth * 0.25f;
        float horizontThresholdLow = borders.HorizontMin + borders.WorldWidth * 0.75f;

        if (CurrPosition.x < horizontThreshold)
        {
            if (TargetPosition.x > horizontThresholdLow)
            {
                return TargetPosition - (Vector3.right * borders.WorldWidth);
            }
        }

        if (TargetPosition.x < horizontThreshold)
        {
            if (CurrPosition.x > horizontThresholdLow)
            {
                return TargetPosition + (Vector3.right * borders.WorldWidth);
            }
        }

        return TargetPosition;
    }

    /// <summary>
    /// Raycasts the UI at the first touch and, with two or more touches, at the second, reusing one
    /// pointer data object and one result list. With no touches both flags stay false and it
    /// returns false.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        if(eventDataCurrentPosition == null)
        {
            eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        }

        firstTouchHitUI = false;
        secondTouchHitUi = false;

        //raycast and get count of element under pointer
        //add all additional to uiRaycastResults to get access of gameobjects later
        //like plus scroll for queue buttons

        if (Input.touchCount > 0)
        {
            eventDataCurrentPosition.position = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
            EventSystem.current.RaycastAll(eventDataCurrentPosition, uiRaycastResults);
            firstTouchHitUI = uiRaycastResults.Count > 0;
            
            if (Input.touchCount == 1)
            {
                return firstTouchHitUI;
            }

            //check touch 2 
            eventDataCurrentPosition.position = new Vector2(Input.touches[1].position.x, Input.touches[1].position.y);
            EventSystem.current.RaycastAll(eventDataCurrentPosition, uiRaycastResults);
            secondTouchHitUi = uiRaycastResults.Count > 0;
            return firstTouchHitUI || secondTouchHitUi;
        }

		return false;
    }
}
