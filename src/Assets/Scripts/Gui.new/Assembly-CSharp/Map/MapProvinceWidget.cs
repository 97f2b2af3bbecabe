/*
 * Drives a label widget floating over a map province: one of several context layouts is active at
 * a time, and each frame the widget is moved and rescaled from the camera zoom. SetContex turns on
 * the layout whose type matches and keeps it, and UpdatenContex passes province and player data on
 * to that layout. LateUpdate scales the start position by zoom and reads the camera scheme's scale
 * curve at the normalised zoom. It also lets each tween entry show or hide its element by a
 * threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapProvinceWidget : BaseGuiSpawnElement {
    private ProvinceOnMap mapProvince;
    [SerializeField]
    private UILabel nationName;

    [SerializeField]
    private UILabel provinceName;

    [SerializeField]
    private GameObject capitalLabelRoot;

	[SerializeField]
	private UITexture nationFlag;

    [SerializeField]
    private float hideProvinceDetailZoomLevel = 0;

    [SerializeField]
    private float minScale;

    [SerializeField]
    private float maxScale;

    [SerializeField]
    private float gridYOff;
    private Vector3 deffPos;
    private bool isCapitalProvince;
    [SerializeField]
    private ContexLayoutBase[] contexts;

    private MapContextView.ContexView currenContex;
    private ContexLayoutBase currContexLayout;


    private CameraController cameraController;

    public List<MapProvinceWidgetTween> tweetingElements = new List<MapProvinceWidgetTween>();
	private List<MapProvinceWidgetElement> elements = new List<MapProvinceWidgetElement>();

    private int visibleElements = 0;

    public UILabel NationName
    {
        get
        {
            return nationName;
        }
    }

	public UITexture NationFlag
	{
		get
		{
			return nationFlag;
		}
	}

    public UILabel ProvinceName
    {
        get
        {
            return provinceName;
        }
    }

    public GameObject CapitalLabelRoot
    {
        get
        {
            return capitalLabelRoot;
        }
    }

    public ProvinceOnMap MapProvince
    {
        get
        {
            return mapProvince;
        }
        set
        {
            mapProvince = value;
        }
    }

    /// <summary>
    /// Every layout is toggled; if several match, the last one is kept, and if none matches, all
    /// are turned off while currContexLayout keeps its previous value.
    /// </summary>
    public void SetContex(MapContextView.ContexView selectContex)
    {
        currenContex = selectContex;
        foreach (ContexLayoutBase cont in contexts)
        {
            if (cont.type == currenContex)
            {
                cont.gameObject.SetActive(true);
                currContexLayout = cont;
            }
            else
            {
                cont.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Finds the first tween whose element is source; a source with no tween is ignored.
    /// </summary>
    public void AnimationEnd(GameObject source)
    {
        MapProvinceWidgetTween tween = tweetingElements.Find((MapProvinceWidgetTween tw) =>
        {
            return tw.element == source;
        });

        if (tween != null)
        {
            tween.AnimationEnd();
        }
    }

    public void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        if (currContexLayout != null)
        {
            currContexLayout.UpdatenContex(province, player, otherPlayer);
        }
    }

    private void Start()
    {
        // Start position captured once; LateUpdate multiplies it by zoom each frame, so any later
        // change to localPosition is overwritten.
        deffPos = transform.localPosition;
        cameraController = GlobalManager.Instance.camSelector;
    }

    private void LateUpdate()
    {
        if (cameraController != null)
        {
            float zoomLevel = cameraController.ScrollGuiOnModFix;
			float zoomLevelNormal = cameraController.ScrollGuiOnModFixNormal;

            // E.g. a start offset of (0, 20, 0) with a zoom factor of 0.5 puts the widget at (0,
            // 10, 0).
            transform.localPosition = deffPos * zoomLevel;

            // Uniform scale read from the camera scheme's curve at the normalised zoom.
            float scale = GlobalManager.Instance.camSelector.CurrentCameraScheme.provinceGuiScale.Evaluate(zoomLevelNormal);
            transform.localScale = Vector3.one * scale;

            foreach (MapProvinceWidgetTween tween in tweetingElements)
            {
                tween.CheckVisible(zoomLevelNormal);
            }
        }
    }
}

/// <summary>
/// Data holder for one widget element: tween entries, a label and an icon, with no behaviour of its
/// own.
/// </summary>
public class MapProvinceWidgetElement : MonoBehaviour
{
	public MapProvinceWidgetTween[] tweens;

	public UILabel label;

	public UITexture icon;
}

/// <summary>
/// Serializable so that entries can be edited in the inspector list on MapProvinceWidget.
/// </summary>
[System.Serializable]
public class MapProvinceWidgetTween
{
    public enum AnimationState
    {
        showing,
        visible,
		hidding,
		hide
    }

    public GameObject element;
    /// <summary>
    /// Threshold compared with the normalised zoom that LateUpdate passes to CheckVisible.
    /// </summary>
    public float distanceToHide;

    [HideInInspector]
    public AnimationState state = AnimationState.visible;

    /// <summary>
    /// A distanceToHide of zero or less turns the rule off and leaves the element as it is.
    /// Otherwise values below it show the element and values at or above it hide it: with 0.6, 0.4
    /// shows and 0.6 hides.
    /// </summary>
    public void CheckVisible(float distance)
    {
        if (distanceToHide > 0)
        {
            if (distance < distanceToHide)
            {
                ChangeVisible(true);
            }
            else
            {
                ChangeVisible(false);
            }
        }
    }

    public void AnimationEnd()
    {
    }

    /// <summary>
    /// Jumps straight to visible or hide without the showing or hidding states, and calls SetActive
    /// only when the active state actually changes.
    /// </summary>
    private void ChangeVisible(bool show)
    {
        if (!show)
        {
			state = AnimationState.hide;

            if (element.activeSelf)
            {
				element.SetActive(false);
            }
        }
        else if (show)
        {
            state = AnimationState.visible;

            if (!element.activeSelf)
            {
                element.SetActive(true);
            }
        }
    }
}
