/*
 * One row of a modifier list; SetModifierContent writes the given text and texture into its
 * serialized label and icon.
 */
using UnityEngine;

public class ModifiersListElement : MonoBehaviour
{
    [SerializeField]
    private UITexture modifierIcon;

    [SerializeField]
    private UILabel modifierLabel;
    
    public void SetModifierContent(string text, Texture modifierTexture)
    {
        modifierLabel.text = text;
        modifierIcon.mainTexture = modifierTexture;
    }
}
