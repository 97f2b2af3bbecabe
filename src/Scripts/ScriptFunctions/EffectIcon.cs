/*
 * Fills an icon, a name label and a value label for one effect. It asks the global parameter
 * provider for the effect's parameter definition, then asks that definition for icon data built
 * for the human player.
 */
using UnityEngine;

/// <summary>
/// Special script. Binded, when you are clicked on resource at bottom bar in GUI. Useful for political gameplay
/// </summary>
public class EffectIcon : MonoBehaviour {
    public UITexture effectIcon;
    public UILabel effectName;
    public UILabel effectValue;

    public void LoadEffect(EffectValue effect, bool revert = false) {
        ParameterProvider provider = GlobalManager.Instance.ParametersProvider;

        BaseParameter definition = provider.GetParameterDefinition(effect.ParameterMapping);

        // An effect whose parameter has no definition leaves the widgets unchanged; a definition
        // without icon data only logs a message.
        if (definition != null) {

            BaseParameter.EffectIconData iconData = definition.GetEffectIconData(effect, revert, GlobalManager.Instance.Player, false);

            if (iconData != null) {
                effectValue.text = iconData.iconValue;
                effectName.text = iconData.iconName;
                effectIcon.mainTexture = iconData.iconGraphic;
            } else {
                Debug.Log(string.Format("effect {0} {1} havn't setup icon in Paramter provider", effect.ParameterMapping.ToString(), effect.ParameterToModify));
            }
        }
    }
}
