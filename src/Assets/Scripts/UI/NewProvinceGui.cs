/*
 * Singleton holder for the province GUI's canvases. Awake caches its RectTransform and creates its
 * own copy of the main canvas prefab. Start, which runs after Awake, points the on-map canvas at
 * the selected camera with a plane distance of 1.
 */
using UnityEngine;

/// <summary>
/// This gui component is draw for new province status
/// </summary>
public class NewProvinceGui : MonoBehaviour
{
    private static NewProvinceGui instance;
    public static NewProvinceGui Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    [SerializeField]
	private Canvas provinceOnMapCanvas;

    public Canvas ProvinceOnMapCanvas
    {
        get { return provinceOnMapCanvas; }
    }

    [SerializeField]
	private Canvas unityUiMainCanvasPrefab;
    private Canvas unityUiMainCanvas;

    public Canvas UnityUiMainCanvas
    {
        get { return unityUiMainCanvas; }
    }


    private RectTransform rectTransform;

    public RectTransform RectTransform
    {
        get { return rectTransform; }
    }

    void Awake()
	{
		instance = this;
        rectTransform = GetComponent<RectTransform>();
        unityUiMainCanvas = Instantiate(unityUiMainCanvasPrefab);
	}

	void Start () 
	{
		provinceOnMapCanvas.worldCamera = GlobalManager.Instance.camSelector.Cam;
		provinceOnMapCanvas.planeDistance = 1f;
	}

}
