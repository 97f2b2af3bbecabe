/*
 * Base for a province's context overlay on the map, holding the overlay roots, labels and
 * hide-distance settings. Awake records whether the game runs on mobile, and CheckVisible later
 * uses that to pick the distance threshold for showing mainContexRoot. UpdatenContex refreshes the
 * parent widget's strategic bonus icon; subclasses extend it and override CanShowElement and
 * SetupTextMaterial.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContexLayoutBase : MonoBehaviour
{

    public GameObject mainContexRoot;

    public GameObject provinceRoot;
    public Text provinceName;
    public TextMeshProUGUI provinceNameNew;

    public ContexHideDistanceElement[] elementsToHide;

    public MapContextView.ContexView type;
    public MapContextView.ContexView[] aditionalType;

    [SerializeField]
    private bool spawnSpecialBonus = false;


    public NewProvinceWidget ParentWidget { get; set; }
    public bool SpawnSpecialBonus {
        get {
            return this.spawnSpecialBonus;
        }
    }

    [SerializeField]
    public float hideDistance;

    [SerializeField]
    public float hideDistanceToMobile;

    /// <summary>
    /// Stays false when no GlobalManager exists at Awake, so the desktop distances are used.
    /// </summary>
    private bool runOnMobile;

    /// <summary>
    /// Subclasses clear it to report, through CanShowElement, that the main root has nothing to
    /// show.
    /// </summary>
    protected bool showContexRoot = true;

    protected virtual void Awake()
	{
        if(GlobalManager.Instance != null) {
            this.runOnMobile = GlobalManager.Instance.IsRunningOnMobile();
        }
    }

	public virtual void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
	{
		// Skipped whenever the parent widget, its bonus or the province is missing; otherwise the
		// bonus is set up and shown only for provinces that have a bonus.
		if (ParentWidget != null && ParentWidget.StrategicProvinceBonus != null && province != null)
		{
			UiProvinceSpecialBonus bonus = ParentWidget.StrategicProvinceBonus;
			bonus.Setup(province.Prov);

			if (province.Prov.haveBonus)
			{
				if (!bonus.gameObject.activeSelf)
				{
					bonus.gameObject.SetActive(true);
				}
			}
			else
			{
				if (bonus.gameObject.activeSelf)
				{
					bonus.gameObject.SetActive(false);
				}
			}
		}
	}

    protected virtual bool CanShowElement(ContexHideDistanceElement element)
	{
        return true;
	}

    [System.Serializable]
    public class ContexHideDistanceElement {
        public GameObject root;
        public float hideDistance;
        public float hideDistanceToMobile;
    }

    public void CheckVisible(float distance)
	{
        float hideDis = 0f;
        if (runOnMobile) {
            hideDis = hideDistanceToMobile;
        }
        else {
            hideDis = hideDistance;
        }

        // Strict comparison: with a threshold of 50, a distance of 49.9 shows the root and a
        // distance of 50 hides it.
        if (distance < hideDis) {
            SetObjectActive(mainContexRoot, true);
        }
        else {
            SetObjectActive(mainContexRoot, false);
        }
    }

    protected void SetLabelNewNewText(TMPro.TextMeshPro label, string newText)
	{
		if (label != null && string.Compare(label.text, newText) != 0)
		{
            // An empty string is replaced with a single space before assignment, and unchanged
            // text skips the assignment.
            if(newText == string.Empty) {
                newText = " ";
            }
			label.text = newText;
		}
	}

	protected void SetObjectActive(GameObject currentObject, bool isActive)
	{
		if (currentObject != null && currentObject.activeSelf != isActive)
		{
			currentObject.SetActive(isActive);
		}
	}

    protected void SetObjectActiveMesh(GameObject currentObject, bool isActive)
    {
        if (currentObject != null && currentObject.activeSelf != isActive)
        {
            currentObject.SetActive(isActive);
        }
    }

	public void ChangeVisible(bool show)
	{
		if (base.gameObject.activeSelf != show)
		{
			base.gameObject.SetActive(show);
		}
    }

    public virtual void SetupTextMaterial(Material textMaterial) {

    }
}
