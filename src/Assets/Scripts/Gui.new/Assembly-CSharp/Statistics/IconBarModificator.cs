/*
 * Data holder that pairs a modifier type with its icon, tooltip and sprite references.
 */
using UnityEngine;

public class IconBarModificator : MonoBehaviour {
	public Modifiers.Type modType;

	public UITexture icon;

	public TooltipsDescription tooltip;

	public UISprite sprite;
}
