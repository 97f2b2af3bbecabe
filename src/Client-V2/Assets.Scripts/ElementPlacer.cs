/*
 * On enable, in edit and play mode, measures the combined bounds of the target widget's child
 * widgets. It then moves the target to half that size, with x negated.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ElementPlacer : MonoBehaviour {
    UIWidget owner;
    Bounds ownBound;

    public UIWidget targetWidget;
    Bounds targetBound;

    public Vector3 pos;

    void OnEnable() {
        owner = GetComponent<UIWidget>();
        ownBound = owner.CalculateBounds(transform.parent);

        for(int i = 0; i < targetWidget.transform.childCount; i++) {
            var child = targetWidget.transform.GetChild(i);
            var childWidget = child.GetComponent<UIWidget>();
            if(childWidget != null) {
                var b = childWidget.CalculateBounds(targetWidget.transform);
                // Encapsulate grows from the default zero box at the origin, so the origin is
                // always inside the bounds.
                targetBound.Encapsulate(b);
            }
        }

        // Example: bounds of 200 by 100 by 0 give a local position of (-100, 50, 0).
        pos = targetBound.size * 0.5f;
        pos.x *= -1;
        targetWidget.transform.localPosition = pos;
    }

}
