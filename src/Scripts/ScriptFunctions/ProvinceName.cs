/*
 * Drives the text, flag and icon meshes shown with a province on the map. Plain icons take slots
 * from the icons array in call order, counted by visibleIcon, until HideIconAll frees them all.
 * The clickable icon is a separate object, which HideIconAll also hides.
 */
using UnityEngine;

/// <summary>
/// Provincia with icons, flag and name below core. Collider separated, can disable on gui update
/// for comfortable zoomout checking
/// </summary>
public class ProvinceName : MonoBehaviour {
    public TextMesh provinceName;
    public TextMesh additionalName; // used to put culture in it
    public TextMesh countryName;
    public MeshRenderer flagMat;

    public MeshRenderer[] icons;

    public TextMesh[] iconsText;
    public ClickableCollider clickableIcon;

    public float iconsXDeffPos;
    public float iconsYDeffPos;
    public float iconsYDistance;

    [HideInInspector]
    public ProvinceOnMap mapProvince;

    /// <summary>
    /// Index of the next free icon slot, which is also the number of icons shown since the last
    /// HideIconAll.
    /// </summary>
    private int visibleIcon;

    public void MakeCapital(string name, Texture2D flag) {
        countryName.gameObject.SetActive(true);
        countryName.text = name;
        flagMat.material.mainTexture = flag;
    }

    public void RemoveCapital() {
        countryName.gameObject.SetActive(false);
        countryName.text = string.Empty;
        flagMat.material.mainTexture = null;
    }

    public void ShowCapital(bool visible) {
        // After RemoveCapital the country text is empty, so the name stays hidden whatever visible
        // asks for.
        if (countryName.text != string.Empty) {
            countryName.gameObject.SetActive(visible);
        }
    }

    public void ShowIcon(Texture texture, string text) {
        // Calls beyond the number of slots are ignored, so extra icons are dropped instead of
        // overflowing the array; iconsText needs at least as many entries as icons.
        if (visibleIcon >= icons.Length) {
            return;
        }

        icons[visibleIcon].gameObject.SetActive(true);
        icons[visibleIcon].material.mainTexture = texture;
        iconsText[visibleIcon].text = text;
        // Slots form a downward column: with iconsYDeffPos 1 and iconsYDistance 0.5, the third
        // icon (index 2) sits at y 0.
        icons[visibleIcon].transform.localPosition = new Vector3(iconsXDeffPos, iconsYDeffPos - iconsYDistance * visibleIcon, 0);

        visibleIcon++;
    }

    public void HideIconAll() {
        for (int i = 0; i < icons.Length; i++) {
            icons[i].gameObject.SetActive(false);
        }

        visibleIcon = 0;

        clickableIcon.gameObject.SetActive(false);
    }

    public void ShowClickableIcon(Texture texture) {
        clickableIcon.gameObject.SetActive(true);
        MeshRenderer mesh = clickableIcon.GetComponent<MeshRenderer>();
        mesh.material.mainTexture = texture;
    }

    public void SetName(string name) {
        provinceName.text = name;
    }

    public void SetAdditionalName(string name) {
        additionalName.text = name;
    }
}
