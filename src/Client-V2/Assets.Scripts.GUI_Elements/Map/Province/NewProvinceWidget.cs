/*
 * Draws one province's floating map label: country and province names, flag, army counters and a
 * set of context layouts, of which the one matching the current map view is shown. Start registers
 * the serialized context children and assigns text materials. SetContex picks the active layout,
 * and UpdatenContex pushes province and player data into it and into the war and army widgets.
 * ShowHide toggles renderers and, when the widget turns visible, reselects the context and
 * refreshes it from the stored province and player. Each LateUpdate rescales and tilts the label
 * to follow the camera and hides the province name beyond provinceHideDistance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class NewProvinceWidget : UiBasicView, ILayoutIgnorer
{
    private ProvinceOnMap mapProvince;

    [SerializeField]
    private ContexLayoutBase[] contexChilds;

    [Header("Contextes")]
    private List<ContexLayoutBase> contexts = new List<ContexLayoutBase>( );

    [Space]
    [SerializeField]
    private Transform countryNameRoot;

    [SerializeField]
    private TextMeshPro newNewNationMame;

    [SerializeField]
    private TextMeshPro newProvinceName;

    [SerializeField]
    private GameObject provinceRoot;

    [SerializeField]
    private ResizeMeshToText[] meshResizers;

    [SerializeField]
    private SimpleSprite nationFlagTrueSprite;

    [Header( "War" )]
    [SerializeField]
    private GameObject armyStateRoot;

    [SerializeField]
    private TextMeshPro armyReserveState;

    [SerializeField]
    private TextMeshPro armyWarArmyState;

    [SerializeField]
    private GameObject armyReserveRoot;

    [SerializeField]
    private GameObject armyWarArmyRoot;

    [SerializeField]
    private WarsListAtProwince warsGui;

    [SerializeField]
    private ArmyInCountryAtProvince armyInCountry;

    [SerializeField]
    private ArmyInCountryAtProvince armyInWar;

    [Header( "MapDeal Settings" )]
    [SerializeField]
    private UiProvinceDeal mapDealObject;

    [SerializeField]
    private SimpleSprite mapDealSpriteMesh;

    [SerializeField]
    private UiProvinceSpecialBonus strategicProvinceBonus;

    /// <summary>
    /// Threshold for the camera's ScrollGuiOnModFixNormal value: CheckVisibility shows provinceRoot
    /// only while the value is below it, so at 50 a value of 40 shows the name and 60 hides it.
    /// </summary>
    [SerializeField]
    public float provinceHideDistance;

    [SerializeField]
    private Material countryTextMaterial;

    [SerializeField]
    private Material provinceTextMaterial;

    [SerializeField]
    private Material otherTextMaterial;

    private PlayerProvince currentProvince;
    private GlobalPlayer currentPlayer;
    /// <summary>
    /// Set when a name text changes, so that OnEnable runs the resize coroutine the next time the
    /// widget is enabled.
    /// </summary>
    private bool needResize;
    /// <summary>
    /// Visibility from the previous ShowHide call, used to detect the change from hidden to
    /// visible.
    /// </summary>
    private bool prevIsVisible;

    /// <summary>
    /// Always true, so Unity UI layout groups skip this widget when arranging their children.
    /// </summary>
    public bool ignoreLayout {
        get { return true; }
    }

    private bool isCapitalProvince = false;
    public bool IsCapitalProvince {
        get { return isCapitalProvince; }
        set {
            isCapitalProvince = value;
            // SetActive is called only on an actual change; a capital shows the country name block
            // and any other province hides it.
            if ( countryNameRoot.gameObject.activeSelf != value ) countryNameRoot.gameObject.SetActive( value );
        }
    }

    public ProvinceOnMap MapProvince {
        get { return mapProvince; }
        set { mapProvince = value; }
    }

    private string provinceName;

    public string ProvinceName {
        get {return provinceName;}
        set {provinceName = value;}
    }

    public UiProvinceSpecialBonus StrategicProvinceBonus {
        get { return strategicProvinceBonus; }
    }

    Vector3 deffPos;

    CameraController cameraController;
    bool runOnMobile;
    /// <summary>
    /// Base scale factor that CheckVisibility multiplies by the camera's current scale; x and y
    /// both take the result.
    /// </summary>
    public float spawnScaleX;

    protected override void Awake( ) {
        // Fonts are set up here, before Start assigns the text materials.
        SetupFonts( transform, true );
    }

    /// <summary>
    /// cameraController is read here, so SetContex and CheckVisibility skip camera-dependent work
    /// until Start has run.
    /// </summary>
    void Start() {
        deffPos = transform.localPosition;
        cameraController = GlobalManager.Instance.camSelector;
        foreach(var c in contexChilds) {
            contexts.Add( c );
            c.ParentWidget = this;
            c.SetupTextMaterial( otherTextMaterial );
        }

        newNewNationMame.fontMaterial = countryTextMaterial;
        newProvinceName.fontMaterial = provinceTextMaterial;

        runOnMobile = GlobalManager.Instance.IsRunningOnMobile();
    }

    /// <summary>
    /// Clears each layout's back-reference and drops the held references, so the destroyed widget
    /// is not kept reachable through them.
    /// </summary>
    void OnDestroy() {
        for ( var i = 0; i < contexts.Count; i++ ) {
            contexts[i].ParentWidget = null;
        }
        contexts.Clear();

        currentProvince = null;
        currentPlayer = null;
        mapProvince = null;
        cameraController = null;
    }

    void OnEnable( ) {
        // A name change made while the widget was disabled is resized here once the widget becomes
        // active again.
        if ( needResize ) {
            needResize = false;
            StartCoroutine( Resize() );
        }
    }

    IEnumerator Resize() {
        //need to wait for meshes to update, text update fucking late
        yield return new WaitForEndOfFrame();
        foreach ( var resizer in meshResizers ) {
            resizer.Resize();
        }
    }

    bool isVisible;
    public bool IsVisible { get { return isVisible; } }

    /// <summary>
    /// Hide or Show runs on every call; the refresh block runs only on a false-to-true change and
    /// only after UpdatenContex has stored a province and a player, using the camera's selected
    /// player as the other player.
    /// </summary>
    public void ShowHide( bool visible ) {
        isVisible = visible;
        if(!IsVisible) {
            Hide( );
        } else {
            Show( );
        }

        if(!prevIsVisible && isVisible && currentProvince != null && currentPlayer!=null) {
            var other = GlobalManager.Instance.camSelector.SelectedPlayer;
            SetContex(GlobalManager.Instance.WorldData.MapContextView.CurrentContex);
            UpdatenContex( currentProvince, currentPlayer , other, true );
        }
        prevIsVisible = isVisible;
    }

    /// <summary>
    /// Only renderers are disabled for the name, province and flag blocks, so those objects stay
    /// active, while the army roots are deactivated outright.
    /// </summary>
    private void Hide() {
        SetObjectActiveMesh(countryNameRoot.gameObject, false);
        SetObjectActiveMesh(provinceRoot, false);
        SetObjectActiveMesh(nationFlagTrueSprite.gameObject, false);

        SetObjectActive(armyStateRoot, false);
        SetObjectActive(armyReserveRoot, false);
        SetObjectActive(armyWarArmyRoot, false);
    }

    /// <summary>
    /// armyStateRoot is not touched here; UpdatenContex activates it only when the player has
    /// running wars.
    /// </summary>
    private void Show() {
        SetObjectActiveMesh( countryNameRoot.gameObject, true );
        SetObjectActiveMesh( provinceRoot, true );
        SetObjectActiveMesh( nationFlagTrueSprite.gameObject, true );
        SetObjectActive( armyReserveRoot, true );
        SetObjectActive( armyWarArmyRoot, true );
    }
    
    /// <summary>
    /// Identical text is skipped. On a change, the meshes are resized at once and again at end of
    /// frame after the text mesh rebuilds, and needResize is set for the next OnEnable.
    /// </summary>
    public void SetContryName( string name ) {
        if ( newNewNationMame != null && String.Compare( newNewNationMame.text, name ) != 0 ) {
            newNewNationMame.SetText( name );
            needResize = true;
            //reresize icons
            foreach ( var resizer in meshResizers ) {
                resizer.Resize();
            }
            StartCoroutine( Resize() );
        }
    }

    public void SetFlagSprite( Sprite sprite ) {
        // The sprite is set only when it differs from the current one.
        if ( nationFlagTrueSprite != null && nationFlagTrueSprite.CurrentSprite != sprite ) {
            nationFlagTrueSprite.SetSprite( sprite, false );
        }
    }

    /// <summary>
    /// Unlike the country name, no resize runs here; it waits until OnEnable consumes needResize.
    /// </summary>
    public void SetProvinceName( string name ) {
        if ( newProvinceName != null && String.Compare( newProvinceName.text, name ) != 0 ) {
            newProvinceName.SetText( name );
            needResize = true;
        }
    }

    /// <summary>
    /// Context view from the last SetContex call; CheckAdditional compares against it.
    /// </summary>
    private MapContextView.ContexView currenContex;
    /// <summary>
    /// Layout driven by UpdatenContex and CheckVisibility; it keeps its previous value if no child
    /// matches a new context.
    /// </summary>
    private ContexLayoutBase currContexLayout;

    public void SetContex( MapContextView.ContexView selectContex ) {
        currenContex = selectContex;

        // A space province with no owner counts as strategic: a child's main type match is then
        // ignored, so only layouts that list the context in aditionalType can show.
        var strategic = false;
        if ( mapProvince != null && mapProvince.PlayerProv != null && mapProvince.PlayerProv.Prov != null ) {
            strategic = mapProvince.PlayerProv.Prov.isSpaceProvince && mapProvince.PlayerProv.Owner==null;
        }

        int childCount = contexts.Count;
        for ( int i = 0; i < childCount; i++ ) {
            var child = contexts[i];
            if ( child != null ) {
                // Example: with context POLITIC, a POLITIC child shows, a child of another type
                // listing POLITIC in aditionalType also shows, and the rest hide. If several
                // match, the last one in list order becomes currContexLayout.
                if ( child.type == currenContex && !strategic ) {
                    child.ChangeVisible( true );
                    currContexLayout = child;
                } else {
                    if ( child.aditionalType.Length > 0 ) {
                        CheckAdditional( child);
                    } else {
                        child.ChangeVisible( false );
                    }
                }
            }
        }

        // Applies the camera-distance visibility rule at once instead of waiting for the next
        // LateUpdate.
        if(currContexLayout!=null && cameraController!=null) {
            currContexLayout.CheckVisible( cameraController.ScrollGuiOnModFixNormal );
        }
    }

    /// <summary>
    /// The first aditionalType entry equal to currenContex shows the layout and makes it current;
    /// if none match, the layout is hidden.
    /// </summary>
    void CheckAdditional( ContexLayoutBase contex ) {
        for ( int i = 0; i < contex.aditionalType.Length; i++ ) {
            if ( contex.aditionalType[i] == currenContex ) {
                contex.ChangeVisible( true );
                currContexLayout = contex;
                return;
            }
        }
        contex.ChangeVisible( false );
    }

    public void UpdatenContex( PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer, bool forceUpdateOutsideView ) {
        // Province and player are stored even when no layout is current, so ShowHide can refresh
        // later; everything below needs currContexLayout.
        currentProvince = province;
        currentPlayer = player;

        if ( currContexLayout != null ) {
            currContexLayout.UpdatenContex( province, player, otherPlayer );

            // A null player skips the war and army block, but the map deal flag below is still
            // updated.
            if ( player != null ) {
                // War list, army lists and counters apply only to POLITIC and RELATION layouts;
                // other layout types hide and clear them.
                if ( currContexLayout.type == MapContextView.ContexView.POLITIC || currContexLayout.type == MapContextView.ContexView.RELATION ) {
                    //Update war list
                    if ( warsGui != null ) {
                        if ( !warsGui.gameObject.activeSelf ) warsGui.gameObject.SetActive( true );
                        // Without a province, the war list keeps its old entries, but its
                        // positions are still updated.
                        if ( province != null ) {
                            warsGui.UpdateWarList( player, province );
                            warsGui.UpdateSpyOpsList(player, province);
                        }

                        warsGui.UpdatePositions( countryNameRoot.gameObject, StrategicProvinceBonus.gameObject, mapDealObject.ObjectToHide );
                    }
                    if ( armyInCountry != null ) {
                        armyInCountry.UpdateWarList( player, true );
                    }
                    if ( armyInWar != null ) {
                        armyInWar.UpdateWarList( player, false );
                    }

                    // Counters show only when the player has running wars and is in no block or
                    // leads it; a block member that is not the leader sees them hidden even during
                    // a war.
                    if ( player.RunningWars.Count > 0 && (player.MemberOfBlock == null || player.MemberOfBlock.IsPlayerLeader( player ) ) )
                    {
                        if ( !armyStateRoot.activeSelf )
                        {
                            armyStateRoot.SetActive( true );
                        }

                        armyReserveState.SetText( player.Army.GetTotalAviableUnitInBlock( true ).ToString() );
                        armyWarArmyState.SetText( player.Army.GetTotalUnitsNumberInWar() .ToString() );
                    }
                    else
                    {
                        if ( armyStateRoot.activeSelf )
                        {
                            armyStateRoot.SetActive( false );
                        }
                    }
                } else {
                    if ( warsGui != null && warsGui.gameObject.activeSelf ) warsGui.gameObject.SetActive( false );
                    if ( armyInCountry != null ) {
                        armyInCountry.UpdateWarList( null, true );
                    }
                    if ( armyInWar != null ) {
                        armyInWar.UpdateWarList( null, false );
                    }

                    if ( armyStateRoot.activeSelf )
                    {
                        armyStateRoot.SetActive( false );
                    }
                }
            }
            // Deal icon visibility follows the global map-deal setting on every update that has a
            // current layout.
            mapDealObject.IsActive = GlobalManager.Instance.events.MapDeals.ShouldShowIcons();
        }
    }

    public void SetMapDeal( MapDeal mapDeal ) {
        mapDealObject.CurrentDeal = mapDeal;
    }

    public void OnDealClick( ) { 
    }

    void LateUpdate( ) {
        CheckVisibility();
    }

    /// <summary>
    /// Reused buffers: z of locScale stays 1 from Vector3.forward and y and z of locRot stay 0, so
    /// only x and y of the scale and x of the rotation change.
    /// </summary>
    private Vector3 locScale = Vector3.forward;
    private Vector3 locRot = Vector3.zero;

    /// <summary>
    /// Does nothing while hidden or before Start; the transform is written only when a value
    /// actually changes.
    /// </summary>
    public void CheckVisibility( )
    {
        if ( cameraController != null && IsVisible) {
            var orthoCurr = cameraController.ScrollGuiOnModFixNormal;

            //bad thing that this performed realtime, it just happens to be a bit slower
            var scale = cameraController.GetCurrScale( );

            // Uniform x and y scale: a camera scale of 0.5 with spawnScaleX 2 gives (1, 1, 1).
            locScale.x = scale * spawnScaleX;
            locScale.y = locScale.x;

            if (transform.localScale != locScale)
                transform.localScale = locScale;

            //LookAt also performed realtime (world is being rotated), quad is facing down, camera is looking at angle
            //get eulerAngles, make transformation z -> y and invert it
            locRot.x = -(90 - cameraController.transform.eulerAngles.x);

            // For example, a camera pitch of 60 degrees gives x = -30; the comparison avoids
            // rewriting an unchanged rotation.
            if(transform.localEulerAngles != locRot)
                transform.localEulerAngles = locRot;

            if ( currContexLayout != null ) {
                currContexLayout.CheckVisible( orthoCurr );
            }

            if ( orthoCurr < provinceHideDistance ) {
                SetObjectActive( provinceRoot, true );
            } else {
                SetObjectActive( provinceRoot, false );
            }
        }
    }

    /// <summary>
    /// SetActive is called only on a real change, so an unchanged state causes no activation work.
    /// </summary>
    void SetObjectActive( GameObject currentObject, bool setActive ) {
        if ( currentObject.activeSelf != setActive ) {
            currentObject.SetActive( setActive );
        }
    }

    /// <param name="isActive">true if you need to enable object, false otherwise</param>
    protected void SetObjectActiveMesh( GameObject currentObject, bool isActive ) {
        // Toggles the MeshRenderer on the object, on its first child and on that child's first
        // child while leaving every object active; a missing level is skipped, and a null object
        // does nothing.
        if ( currentObject != null ) {
            MeshRenderer meshRender = currentObject.GetComponent<MeshRenderer>();
            if ( meshRender != null && meshRender.enabled != isActive ) {
                meshRender.enabled = isActive;
            }

            //its color, if we wanna hide text and text mesh,
            //change immediate child renderer (color mesh)
            if ( currentObject.transform.childCount > 0 ) {
                meshRender = currentObject.transform.GetChild(0).GetComponent<MeshRenderer>();
                if ( meshRender != null ) {
                    if ( meshRender.enabled != isActive ) {
                        meshRender.enabled = isActive;
                    }
                    //immediate child (text mesh)
                    if ( meshRender.transform.childCount > 0 ) {
                        MeshRenderer textRender = meshRender.transform.GetChild(0).GetComponent<MeshRenderer>();
                        if ( textRender != null && textRender.enabled != isActive ) {
                            textRender.enabled = isActive;
                        }
                    }
                }
            }
        }
    }
}
