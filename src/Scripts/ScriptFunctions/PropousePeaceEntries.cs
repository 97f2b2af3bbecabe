/*
 * Holds references to the button, sprite and labels of one entry row, with no behaviour of its
 * own.
 */
using UnityEngine;

public class PropousePeaceEntries : MonoBehaviour {
    public UIButton selectButton;
    public UISprite selectSprite;
    public UILabel nameLabel;
    public UILabel soreLabel;
}
