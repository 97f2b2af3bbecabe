/*
 * Base component for spawnable UI elements, holding an optional inspector-assigned prefab exposed
 * as the alternative for mobile.
 */
using UnityEngine;

public class UiElementToSpawn : MonoBehaviour
{
    [SerializeField]
    private UiElementToSpawn alternativeMobilePrefab;

    public UiElementToSpawn AlternativeMobilePrefab {
        get {
            return this.alternativeMobilePrefab;
        }
    }
}
