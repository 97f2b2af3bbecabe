// Stand-in for TextMesh Pro (namespace TMPro): TMP_Text, TextMeshPro, TextMeshProUGUI and the font and
// sprite assets. They hold what the code sets; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;
        [SerializeField] protected Material m_fontMaterial;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
        public TMP_SpriteAsset spriteAsset { get { return m_spriteAsset; } set { m_spriteAsset = value; } }
        public virtual Material fontMaterial { get { return m_fontMaterial; } set { m_fontMaterial = value; } }

        public void SetText(string text) { this.text = text; }

        /// <summary>No mesh is built: the text's extent is estimated as one unit per line and half a unit per character.</summary>
        public Bounds bounds
        {
            get
            {
                if (m_text.Length == 0) return new Bounds();
                var lines = m_text.Split('\n');
                int longest = 0;
                foreach (var line in lines) longest = Math.Max(longest, line.Length);
                return new Bounds(Vector3.zero, new Vector3(longest * 0.5f, lines.Length, 0f));
            }
        }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }

    public abstract class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset { }

    [Serializable]
    public class TMP_Sprite
    {
        public string name;
        public Sprite sprite;
        public float scale = 1f;
    }

    public class TMP_SpriteAsset : TMP_Asset
    {
        public List<TMP_Sprite> spriteInfoList = new List<TMP_Sprite>();
    }
}
