using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this is the provinces on map controller
/// </summary>
public class ProvinceOnMap : MonoBehaviour
{
  /// <summary>
  /// this is the distance above the map. used when calculating the province's position on the map
  /// </summary>
  private const float DISTNCE_ABOVE_MAP = 0.0f;

  /// <summary>
  /// this is the special map tag text that the map and the colliders have to have
  /// </summary>
  public const string MAP_COLLIDER_TAG = "PROVINCES";

  /// <summary>
  /// the name of the copy province text.
  /// </summary>
  public const string PROVINCE_COPY_NAME = "ProvinceCopy";

  public const string PROVINCES_DEAL = "ProvinceWidget";

  /// <summary>
  /// the mesh filter
  /// </summary>
  private MeshFilter mfilter = null;

  /// <summary>
  /// the game object's renderer.
  /// </summary>
  [SerializeField]
  private Renderer mainRender = null;

  private Renderer borderRenderer = null;

  /// <summary>
  /// the colors that will be passed to border renderer
  /// </summary>
  private Color outCol;

  /// <summary>
  /// the colors that will be passed to main renderer
  /// </summary>
  private Color inCol;

  /// <summary>
  /// the object's translation matrix.
  /// </summary>
  private Matrix4x4 matrix;

  /// <summary>
  /// the provinces color id.
  /// </summary>
  private int propertyColorId;

  /// <summary>
  /// the provinces strip's color id.
  /// </summary>
  private int propertyStripId;

  /// <summary>
  /// the blinking parameter for provinces.
  /// </summary>
  private int propertyBlinkId;

  /// <summary>
  /// the blinking speed parameter for provinces.
  /// </summary>
  private int propertyBlinkSpeedId;

  /// <summary>
  /// this is the right/left copy of this province
  /// only one of the below instances will be set
  /// </summary>
  private ProvinceOnMap copyProvince = null;

  /// <summary>
  /// this is the original province this is the right / left copy of
  /// </summary>
  private ProvinceOnMap parentProvince = null;

  /// <summary>
  /// the property block
  /// </summary>
  private MaterialPropertyBlock propertyBlock = null;

  /// <summary>
  /// used to store the initial position of this province. used for movements.
  /// </summary>
  private Vector3 startPosition = Vector3.zero;

  /// <summary>
  /// this is the off vector that can be used  to position in the map
  /// </summary>
  private Vector3 offVector = Vector3.zero;

  /// <summary>
  /// this is the geometry centrum position. it is buffered for better performance
  /// </summary>
  private Vector3 geometryCentrePos = Vector3.zero;

  /// <summary>
  /// the province's name that will be used in the UI
  /// </summary>
  private NewProvinceWidget mapProvinceName = null;

  /// <summary>
  /// this is the player province's connected instance
  /// </summary>
  private PlayerProvince playerProv = null;

  /// <summary>
  /// the target color the renderer will be.
  /// </summary>
  private Color targetColor = Color.white;

  /// <summary>
  /// the stripe color.
  /// </summary>
  private Color targetStripColor = Color.white;

  /// <summary>
  /// the target blinking values. 
  /// </summary>
  private float targetBlinkValue = 0.0f;

  /// <summary>
  /// the target blinking speed
  /// </summary>
  private float targetBlinkSpeed = 0.0f;

  /// <summary>
  /// the current color
  /// </summary>
  private Color currentColor = Color.white;

  /// <summary>
  /// the current color
  /// </summary>
  private Color currentStripColor = Color.white;

  /// <summary>
  /// the current blinking values. 
  /// </summary>
  private float currentBlinkValue = 0.0f;

  /// <summary>
  /// the current blinking speed
  /// </summary>
  private float currentBlinkSpeed = 0.0f;

  private Color usingStripColor;

  private bool renderCore = false;

  /// <summary>
  /// this is the provinces offset in the map.
  /// </summary>
  [SerializeField]
  private Vector2 provinceCentreOffset = Vector2.zero;

  /// <summary>
  /// the childs renderers.
  /// </summary>
  [SerializeField]
  private List<Renderer> renderChilds = new List<Renderer>();

  /// <summary>
  /// this is the today name.
  /// </summary>
  [SerializeField]
  private string id = string.Empty;

  /// <summary>
  /// this is true when this province has accses to the sea
  /// </summary>
  [SerializeField] private bool haveAccessSea = false;

  /// <summary>
  /// 
  /// this is a list of land neigbors for a province
  /// </summary>
  [SerializeField]
  private List<ProvinceOnMap> landNeigbors = new List<ProvinceOnMap>();

  [HideInInspector]
  [SerializeField]
  private bool haveLandConnectionToCapital = false;

  [SerializeField] private bool dontColorizeProvince = false;

  [SerializeField] private bool alawaysVisible = false;
  public ProvinceOnMap ParentProvince { get { return this.parentProvince; } }
  public Vector3 StartPosition { get { return this.startPosition; } }
  /// <summary>
  /// The offset's y goes into world z and is scaled by 0.05. An offset of (2, -4) gives centre +
  /// (0.1, 0, -0.2).
  /// </summary>
  public Vector3 Pos { get { this.offVector.Set(provinceCentreOffset.x, 0f, provinceCentreOffset.y); return this.geometryCentrePos+offVector*0.05f; } }
  public float MaxXPos { get { return this.mainRender.bounds.max.x; } }
  public float MinXPos { get { return this.mainRender.bounds.min.x; } }
  public NewProvinceWidget MapProvinceName { get { return this.mapProvinceName; } set { this.mapProvinceName = value; } }
  public PlayerProvince PlayerProv 
  { get { 
                        return this.playerProv; 
} set { 
                        this.playerProv = value; 
    // Ownership is mirrored onto the copy so both halves colour and show alike.
    if (this.copyProvince != null){ 
      this.copyProvince.PlayerProv = playerProv; 
    } 

 } }
  public Vector2 ProvinceCentreOffset { get { return this.provinceCentreOffset; } set { this.provinceCentreOffset = value; } }
  public string Id { get { return this.id; } set { this.id = value; } }
  public bool HaveAccessSea { get { return this.haveAccessSea; } set { this.haveAccessSea = value; } }
  public List<ProvinceOnMap> LandNeigbors { get { return this.landNeigbors; } }
  public bool HaveLandConnectionToCapital { get { return this.haveLandConnectionToCapital; } set {this.haveLandConnectionToCapital = value;} }
  /// <summary>
  /// This depends on the exact GameObject name, so renaming a copy changes this result.
  /// </summary>
  public bool IsCopyProvince { get { return string.Compare(this.name, PROVINCE_COPY_NAME) == 0; } }
  public GameStartData GameData { get { return GlobalManager.Instance.Data.others; } }
  public GameLayout GameLayout { get { return GameLayout.Instance; } }
  void Awake()
  {
    //reset pointers
    this.copyProvince = null;
    this.parentProvince = null;

    //if this is a main province
    if(IsCopyProvince == false)
      CustomAwake();
  }

  /// <summary>
  /// initialize all components and data needed for the provinces
  /// </summary>
  private void CustomAwake()
  {      
    //buffering the id's
    propertyColorId = Shader.PropertyToID("_Color");
    propertyStripId = Shader.PropertyToID("_StripColor");
    propertyBlinkId = Shader.PropertyToID("_BlinkScale");
    propertyBlinkSpeedId = Shader.PropertyToID("_BlinkSpeed");
    this.tag = MAP_COLLIDER_TAG;
    this.startPosition = this.transform.position;
    mfilter = this.GetComponent<MeshFilter>();
    matrix = this.transform.localToWorldMatrix;
    propertyBlock = new MaterialPropertyBlock();
    if (mainRender == null)
      mainRender = GetComponent<Renderer>();
        
    mainRender.receiveShadows = false;
    mainRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    // The centre is cached once here, so Pos does not follow later moves of the transform. Only
    // the editor gizmo recomputes it.
    geometryCentrePos = mainRender.bounds.center;
        
    //initialize childs
    for(int i = 0; i < this.transform.childCount; i++)
    {
      var child = this.transform.GetChild(i);
      var crenderer = child.GetComponent<Renderer>();
      child.tag = MAP_COLLIDER_TAG;
      if (crenderer != null)
      {
        this.renderChilds.Add(crenderer);
        crenderer.receiveShadows = false;
        crenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        // Only a renderer on the first child becomes the border candidate.
        if (i == 0)
          borderRenderer = crenderer;
      }
      if (child.childCount > 0)
      {
        // Grandchild renderers only lose shadows and are never recoloured.
        var crenderer1 = child.GetChild(0).GetComponent<Renderer>();
        if (crenderer1 != null)
        {
          crenderer1.receiveShadows = false;
          crenderer1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
      }
    }

    // The first child's renderer is the border and leaves this list, so the child loop never
    // recolours or toggles it. This expects child 0 to have a Renderer. Always-visible provinces
    // keep it in the list and drop the border handling instead.
    if (renderChilds.Count > 0 && !alawaysVisible)
      renderChilds.RemoveAt(0);
    if(alawaysVisible)
      borderRenderer = null;
    //add the mesh collider (if it isn't added by the editor)
    var cMeshCollider = this.GetComponent<MeshCollider>();
    if(cMeshCollider == null)
      cMeshCollider = this.gameObject.AddComponent<MeshCollider>();
    
    //if this is a real instance we need to register it 
    if(IsCopyProvince == false)
    {
      //if someone try to add a provincnes in unity without 
      //specifing an name we disable it so he can add in it later
      if (string.IsNullOrEmpty(id) == false)
        //register province to the game
        GlobalManager.Instance.WorldData.MapContextView.AddProvince(this, true);
      else
        //disable province this is bug/hack aviod
        this.gameObject.SetActive(false);
    }
  }

  private void OnDestroy()
  {
    this.landNeigbors.Clear();
    this.MapProvinceName = null;
    copyProvince = null;
    parentProvince = null;
  }

  void OnDrawGizmosSelected() 
  {    
    if (mainRender == null)
      mainRender = GetComponent<Renderer>();
    if(mainRender != null)
    {
      // The editor has no Awake-cached centre, so it is recomputed from the bounds for the gizmo.
      geometryCentrePos = mainRender.bounds.center;
      Gizmos.color = Color.yellow;
      Gizmos.DrawSphere(Pos, 0.02f);
    }
  }

  /// <summary>
  /// this is thrown when this province become visible
  /// </summary>
  private void OnBecameVisible()
  {
    //if we have accesss to its province name
    if (this.MapProvinceName != null)
      //then show it
      this.mapProvinceName.ShowHide(true);
  }

  /// <summary>
  /// this is thrown when an province is no longer visible
  /// </summary>
  private void OnBecameInvisible()
  {
    //if we have accesss to its province name
    if (this.MapProvinceName != null)
      //then hide it
      this.mapProvinceName.ShowHide(false);
  }

  void Start()
  {
    //custom start for only this provinces and its copies
    if(IsCopyProvince == false)
      CustomStart();
    else
      //for fast editing of the copy in editor name it after the id
      this.gameObject.name = id + "(Copy)";
  }

  /// <summary>
  /// called after awake initializes the province
  /// </summary>
  private void CustomStart()
  {
    var borderMapControll = WorldProvinceBorder.Instance;
    //only provinces with id will have its provinces names
    if (string.IsNullOrEmpty(id) == false)
    {
      //initialize the map's province name
      var parent = MainMenu.Instance.worldRoot;
      this.MapProvinceName = Instantiate(GlobalManager.Instance.mapProvinceNamePrefab);

      this.MapProvinceName.transform.SetParent(UnityUiRoot.Instance.transform);

      // The map's x and z become the label's local x and y under the UI root.
      this.MapProvinceName.transform.localPosition = new Vector3(this.Pos.x, this.Pos.z, 0);

      this.MapProvinceName.transform.localEulerAngles = Vector3.zero;
      this.MapProvinceName.MapProvince = this;

      //by default as all provinces are unowned they must be hidden
      this.mapProvinceName.ShowHide(false);

      //if the a province name is associate fill it
      if(this.PlayerProv != null && this.PlayerProv.Prov!=null)
      {
        if(this.IsCopyProvince)
          this.MapProvinceName.name = this.PlayerProv.Prov.interialName + "(Copy)";
        else
          this.MapProvinceName.name = this.PlayerProv.Prov.interialName; 
      }
    }
    
    //only setup the copies for main provinces 
    if(IsCopyProvince == false)
    {
      // Only main provinces on the world edge get a copy, and at most one each.
      var borderType = WorldBorders.Instance.CheckIfProvinceIsOnBorderOfWorld(this);
      if(borderType != WorldBorders.ProvinceBorderType.None)
        CreateProvinceCopy(borderType);
    }
  }

  /// <summary>
  /// create the specified copy
  /// </summary>
  private void CreateProvinceCopy(WorldBorders.ProvinceBorderType borderSide)
  {
    var worldMapBorder = WorldBorders.Instance;
    // Only east and west borders get a horizontal shift of one world width. With WorldWidth 20, an
    // east-border copy sits at x - 20 and a west-border copy at x + 20.
    var positionOffset = Vector3.up;
    if(borderSide == WorldBorders.ProvinceBorderType.EastBorder)
      positionOffset = -Vector3.right*worldMapBorder.WorldWidth;
    else if(borderSide == WorldBorders.ProvinceBorderType.WestBorder)
      positionOffset = Vector3.right*worldMapBorder.WorldWidth;
    
    //create a copy and set them in the correct possions 
    this.gameObject.SetActive(false);
    // Deactivating first makes the clone start inactive, so its Awake waits until 417. By then it
    // is named PROVINCE_COPY_NAME, so IsCopyProvince is true and the clone skips CustomAwake and
    // registration.
    var generatedCopy = GameObject.Instantiate(this.gameObject);
    this.gameObject.SetActive(true);
    generatedCopy.transform.parent = this.transform.parent;
    generatedCopy.transform.position =  this.transform.position + positionOffset;
    generatedCopy.transform.rotation = this.transform.rotation;
    generatedCopy.transform.localScale = this.transform.localScale;
    generatedCopy.name = ProvinceOnMap.PROVINCE_COPY_NAME;
    generatedCopy.SetActive(true);
    
    //associate the copy with this with some data 
    ProvinceOnMap copyProvince = generatedCopy.GetComponent<ProvinceOnMap>();
    // renderChilds is serialized, so the clone arrives with the original's filled list. Clearing
    // it stops CustomAwake from adding every child renderer a second time.
    copyProvince.renderChilds.Clear();
    copyProvince.CustomAwake();
    copyProvince.id = this.id;
    // The copy's own copyProvince is still null here, so the setter does not forward any further.
    copyProvince.PlayerProv = this.PlayerProv;
    copyProvince.offVector = this.offVector;
    // The clone still carries PROVINCE_COPY_NAME here, so CustomStart takes the copy branch for
    // the label name and creates no copy of its own.
    copyProvince.CustomStart();

    if (PlayerProv != null && copyProvince.MapProvinceName != null)
    {
      var owner = PlayerProv.Owner;
      if (owner != null)
      {
        copyProvince.MapProvinceName.SetFlagSprite(owner.Country.flagSprite);
        copyProvince.MapProvinceName.SetContryName(owner.Country.interialName);
        // Capital status is checked against the original province, not the copy.
        copyProvince.MapProvinceName.IsCapitalProvince = owner.CapialProvince == this;
      }
      else
      {
        copyProvince.MapProvinceName.IsCapitalProvince = false;
      }
      copyProvince.MapProvinceName.ProvinceName = PlayerProv.Prov.interialName;
      // The copy's label keeps its own x but takes the original's y, so both labels sit at the
      // same height.
      var ylocalProvinceNamePosition = this.MapProvinceName.transform.localPosition.y;
      var copyProvinceWorldProvincePost = copyProvince.MapProvinceName.transform.localPosition;
      copyProvince.MapProvinceName.transform.localPosition = new Vector3(copyProvinceWorldProvincePost.x, ylocalProvinceNamePosition, copyProvinceWorldProvincePost.z);
    }
      

    //register the copy in the game
    this.copyProvince = copyProvince;
    this.parentProvince = null;
    GlobalManager.Instance.WorldData.MapContextView.AddProvince(copyProvince, false);
    copyProvince.copyProvince = null;
    copyProvince.parentProvince = this;
  }

  /// <summary>
  /// set the renderer colors
  /// </summary>
  public void SetStripColors(Color col, bool wasExecuteByClone = false)
  {
    targetStripColor = col;
    // The strip is always fully opaque, whatever alpha the caller passes.
    targetStripColor.a = 1.0f;
    UpdateMaterialColor();
    // The partner receives wasExecuteByClone = true, so it does not forward the call back and the
    // two never recurse endlessly.
    if (!wasExecuteByClone)
    {
      if (copyProvince != null)
        this.copyProvince.SetStripColors(col, true);
      else if (parentProvince != null)
        this.parentProvince.SetStripColors(col, true);
    }
  }

public void SetColors(Color col, bool wasExecuteByClone = false)
{
    GameStartData gameData = GlobalManager.Instance.Data.others;
    float brighten = GameData.provincesColorSelect;
    var activeAlpha = GameLayout.Instance.GetProvinceAlpha(GlobalManager.Instance.WorldData.MapContextView.CurrentContex);

    col.a = activeAlpha;
    outCol = col;
    // Only RGB is brightened, and the alpha stays the layout's value for the current map context.
    // With col (0.2, 0.4, 0.6) and brighten 0.1, the selected colour is (0.3, 0.5, 0.7).
    inCol = col+ new Color(brighten, brighten, brighten, 0);
    targetColor = outCol;
    UpdateMaterialColor();

    if (!wasExecuteByClone)
    {
      if (copyProvince != null)
        copyProvince.SetColors(col, true);
      else if (parentProvince != null)
        parentProvince.SetColors(col, true);
    }
}

  private static Color emptyColor = default(Color);
  public void SetStripRenderer(bool isStripsVisible, bool wasExecuteByClone = false)
  {
    renderCore = isStripsVisible;
    // Hidden strips use an all-zero colour, and targetStripColor is kept for later. A colour set
    // through SetStripColors only shows here after this method runs again with true.
    if (renderCore)
      usingStripColor = targetStripColor;
    else
      usingStripColor = emptyColor;
    UpdateMaterialColor();
    if (!wasExecuteByClone)
    {
      if (copyProvince != null)
        copyProvince.SetStripRenderer(isStripsVisible, true);
      else if (parentProvince != null)
        parentProvince.SetStripRenderer(isStripsVisible, true);
    }
  }

  private static Color emptyPlanet = new Color(0.1f, 0.1f, 0.1f, 0.1f);
  /// <summary>
  /// select a province
  /// </summary>
  public void Select(bool wasExecuteByClone = false)
  {
    var gameData = GlobalManager.Instance.Data.others;
		this.targetColor = this.inCol;
		this.targetBlinkValue = gameData.provincesBlinkScale;
    this.targetBlinkSpeed = gameData.provincesBlinkSpeed;
    UpdateMaterialColor();
    if (!wasExecuteByClone)
    {
      if (copyProvince != null)
        copyProvince.Select(true);
      else if (parentProvince != null)
        parentProvince.Select(true);
    }
  }

  /// <summary>
  /// deselect select the current provinces
  /// </summary>
  public void Deselect(bool wasExecuteByClone = false)
  {
    this.targetColor = this.outCol;
    this.targetBlinkValue = 0.0f;
    this.targetBlinkSpeed = 0.0f;
    UpdateMaterialColor();
    if (!wasExecuteByClone)
    {
      if (copyProvince != null)
        copyProvince.Deselect(true);
      else if (parentProvince != null)
        parentProvince.Deselect(true);
    }
  }

  /// <summary>
  /// updates the material color used currently/ targets color /etc
  /// for all childs components that nest under the provinces 
  /// </summary>
  private void UpdateMaterialColor(bool forceUpdate = false)
  {
    // PlayerProv must be assigned before any colour, strip or select call reaches here, or this
    // throws a NullReferenceException.
    bool forceVisible = PlayerProv.Owner != null;
    var renderEnabled = forceVisible || alawaysVisible;
        
    //if rendered was disabled enable it ;) for providens that has no owner
    if (mainRender.enabled != renderEnabled) mainRender.enabled = renderEnabled;

    //we change material only when 
    // - color changes
    // - or when final color has changed
    // - or when current colour changes
    bool materialChanged = false;
    // The property block is rebuilt only when a value differs from what was last applied, or when
    // forceUpdate is set. Repeated identical calls therefore cost nothing.
    if (currentColor != targetColor ||
        currentStripColor != usingStripColor ||
        currentBlinkSpeed != targetBlinkSpeed ||
        currentBlinkValue != targetBlinkValue)
    {
      materialChanged = true;
      currentColor = targetColor;
      currentStripColor = usingStripColor;
      currentBlinkSpeed = targetBlinkSpeed;
      currentBlinkValue = targetBlinkValue;
    }

    if (forceUpdate) materialChanged = true;

    // refresh material
    if (renderEnabled && materialChanged)
    {
      propertyBlock.Clear();
      // check if province has owner. If not - assign to target color
      if (!forceVisible) SetColors(emptyPlanet, true);
      propertyBlock.SetColor(propertyColorId, currentColor);
      propertyBlock.SetColor(propertyStripId, currentStripColor);
      propertyBlock.SetFloat(propertyBlinkId, currentBlinkValue);
      propertyBlock.SetFloat(propertyBlinkSpeedId, currentBlinkSpeed);
      mainRender.SetPropertyBlock(propertyBlock);
    }

    //render all childs using the propery block
    for (int i = 0; i < renderChilds.Count; i++)
    {
      var renderer = renderChilds[i];
      if (renderer != null)
      {
        // Enabling follows ownership even when dontColorizeProvince is set. That flag only skips
        // the colour block.
        if (renderer.enabled != renderEnabled) renderer.enabled = renderEnabled;
        // check for settings swithed of, so it's useless to pass material world changes
        if (renderEnabled && !dontColorizeProvince && materialChanged)
        {
          renderer.SetPropertyBlock(propertyBlock);
        }
      }
    }

    // The border is shown only for owned provinces, whatever the fill state is.
    if (borderRenderer != null && borderRenderer.enabled != forceVisible)
      borderRenderer.enabled = forceVisible;

    // Unowned labels are hidden here, even if OnBecameVisible showed them before.
    if (MapProvinceName != null && forceVisible == false && alawaysVisible == false)
      mapProvinceName.ShowHide(false);
  }

  /// <summary>
  /// add province that are nighbors with this one (this is added for bacth testing!)
  /// </summary>
  public void AddNeigbors(ProvinceOnMap mapProv)
  {
    // Null, self and duplicate entries are ignored, so each neighbour appears once.
    if (mapProv == null || mapProv == this) return;
    if(landNeigbors.Contains(mapProv) == false)
      this.landNeigbors.Add(mapProv);
  }
}
