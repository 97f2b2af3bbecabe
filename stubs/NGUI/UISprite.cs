// Stand-in for NGUI's UISprite: a widget naming a sprite of an atlas; the border is the sprite's, kept as set.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] Vector4 mBorder;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    /// <summary>
    /// This is the serialized value only; NGUI reads it from the atlas sprite.
    /// </summary>
    public Vector4 border { get { return mBorder; } }
}
