/*
 * Draws a scrolling chart of world economic growth into a texture shown on a RawImage or a
 * UITexture. On Awake it builds the texture, fills every column from simulated past days, and
 * registers for daily ticks. Each Tick draws one column for the current growth value and shifts
 * the UV rect one column. Values are scaled, shifted to half height and clamped. Each pixel is
 * shaded by its distance from the value row, over a yellow middle line.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrowChartTexture : MonoBehaviour, ITick {
    public RawImage renderTextureNewGui;
    public UITexture renderTexture;
    public Material mat;

    public int texW;
    public int texH;

    public float chartTextureScale = 10.0f;

    /// <summary>
    /// UV rect shared with whichever image displays the texture; only its x changes, to scroll.
    /// </summary>
    private Rect rc = new Rect(0, 0, 1, 1);
    private Texture2D tex;
    private int curLine = 0;

    private static Color blackColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    private static Color whiteColor = new Color(1, 1, 1, 1);
    private static Color grayColor = new Color(0.4f, 0.4f, 0.4f, 1);
    private static Color darkGrayColor = new Color(0.2f, 0.2f, 0.2f, 1);
    private static Color reallyDarkGrayColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    private static Color yellowColor = new Color(1.0f, 1.0f, 0.0f, 1.0f);
    private float offStep;

    private void Awake() {
        Startup();
    }

    // Use this for initialization
    public void Startup() {
        AddToTick();
    }

    private float off = 0;

    public void Tick() {
        var eco = GlobalManager.Instance.economy;
        var val = eco.WorldGrow;
        var modifier = eco.invisibleSinModifier;
        // A zero modifier would divide by zero, so the raw growth value is used instead.
        var newVal = modifier != 0 ? val / modifier : val;
        UpdateTex(chartTextureScale * newVal);
    }
    public void Init() {
        tex = new Texture2D(texW, texH, TextureFormat.RGBA32, false);
        offStep = 1.0f / texW;

        // The RawImage takes priority; without it, renderTexture must be assigned.
        if (renderTextureNewGui != null) {
            renderTextureNewGui.texture = tex;
            renderTextureNewGui.uvRect = rc;
        } else {
            renderTexture.mainTexture = tex;
            renderTexture.uvRect = rc;
        }

        WorldEconomy e = GlobalManager.Instance.economy;
        float curDay = GlobalManager.Instance.timer.GetCurentTime();
        var modifier = e.invisibleSinModifier;
        for (int x = 0; x < texW; x++) {
            for (int y = 0; y < texH; y++) {
                // Column x shows day curDay - texW + x, so the rightmost column is the day before
                // today; the value depends only on x.
                var curValFloat = e.GetWorldEconomySimulationForDay(curDay - texW + x) / modifier;
                curValFloat = Mathf.Clamp01(curValFloat * chartTextureScale + 0.5f);
                // Example: texH 100 and a scaled value of 0.2 give 0.7 after the shift, so
                // ceil(70) puts the curve at row 70.
                var curValInt = Mathf.CeilToInt(curValFloat * texH);
                DrawPoint(x, y, curValInt);
            }
        }
        tex.Apply();
    }

    private void DrawPoint(int xPos, int yPos, int curValInt) {
        Color curColor = blackColor;
        if (yPos == curValInt) {
            curColor = whiteColor;
        } else if (Mathf.Abs(yPos - curValInt) == 1) {
            curColor = grayColor;
        } else if (Mathf.Abs(yPos - curValInt) == 2) {
            curColor = darkGrayColor;
        } else if (Mathf.Abs(yPos - curValInt) == 3) {
            curColor = reallyDarkGrayColor;
        }
        // The middle row marks zero growth and is drawn over the curve.
        if (yPos == texH / 2) {
            curColor = yellowColor;
        }

        tex.SetPixel(xPos, yPos, curColor);
    }

    public void UpdateTex(float val) {
        // Same mapping as Init: a value of 0 lands on row ceil(0.5*texH), the middle.
        val += 0.5f;
        val = Mathf.Clamp01(val);

        var curValInt = Mathf.CeilToInt(val * texH);

        for (int j = 0; j < texH; j++) {
            DrawPoint(curLine, j, curValInt);
        }

        curLine++;
        if (curLine > texW) {
            curLine = 0;
        }

        // Each tick moves the UV x by one column width (1/texW), wrapping to 0 past 1, so the
        // chart scrolls one column per daily update.
        off += offStep;
        if (off > 1) {
            off = 0;
        }

        rc.x = off;
        if (renderTexture != null) {
            renderTexture.uvRect = rc;
        } else if (renderTextureNewGui != null) {
            renderTextureNewGui.uvRect = rc;
        }

        tex.Apply();

        // The texture changed in place, so the displaying widget is marked dirty to redraw.
        if (renderTexture != null) {
            renderTexture.SetDirty();
        } else if (renderTextureNewGui != null) {
            renderTextureNewGui.SetAllDirty();
        }
    }

    private void AddToTick() {
        // Init runs before registration so the texture exists before any daily Tick draws into it.
        Init();
        GlobalManager.Instance.timer.AddObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
    }
}
