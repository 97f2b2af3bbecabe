/*
 * Shows frame-rate statistics and cycles the visibility of the main UI canvases. Update stores one
 * FPS sample per frame in a fixed buffer. Once the buffer is full it prints the average, minimum
 * and maximum, then refills it from index zero. SwitchGuiVisibility steps a mode counter through
 * four states, which SwitchMainMenuElements maps onto the three canvases and the UiRoot object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BenchmarkGui : MonoBehaviour 
{
	[SerializeField]
	private Text fpsLabel;
	[SerializeField]
	private int		averangeFpsRecordsSize	= 10;

	private float[]		lastesFpsValues;
	private int			fpsChecks;

	private int			currMode	= 0;
	private const int		maxMode = 4;
	
	public void SwitchGuiVisibility( ) {
        currMode++;
        if(currMode >= maxMode) {
            currMode = 0;
        }
        SwitchMainMenuElements( );
	}

    private void SwitchMainMenuElements( ) {
        var overlay = UnityUiRoot.Instance.OverlayCanvas;

        var fullscreen = UnityUiRoot.Instance.UiFullscreenCanvas;
        var fullScreenCanvas = fullscreen.GetComponent<Canvas>( );

        var fromSpawn = UnityUiRoot.Instance.UnityUiMainCanvas;
        var fromSpawnCanvas = fromSpawn.GetComponent<Canvas>( );

        // Mode 0 shows everything, and 1 hides the three canvases. Mode 2 shows the canvases but
        // deactivates the UiRoot object. Mode 3 hides the canvases while the root stays inactive,
        // until mode 0 reactivates it.
        if(currMode == 0) {
            overlay.enabled = true;
            fullScreenCanvas.enabled = true;
            fromSpawnCanvas.enabled = true;
            UnityUiRoot.Instance.gameObject.SetActive( true );
        } else if(currMode == 1) {
            overlay.enabled = false;
            fullScreenCanvas.enabled = false;
            fromSpawnCanvas.enabled = false;
        } else if(currMode == 2) {
            overlay.enabled = true;
            fullScreenCanvas.enabled = true;
            fromSpawnCanvas.enabled = true;
            UnityUiRoot.Instance.gameObject.SetActive( false );
        } else {
            overlay.enabled = false;
            fullScreenCanvas.enabled = false;
            fromSpawnCanvas.enabled = false;
        }
    }

	private void Start () 
	{
		// The buffer size is fixed here, and Update fills exactly this many samples before
		// reporting, so the size must be at least 1.
		lastesFpsValues = new float[averangeFpsRecordsSize];
		fpsChecks = 0;
	}
	
	private void Update () 
	{
        // This equals 1 / unscaledDeltaTime, so time scale does not affect it; a 0.02 s frame
        // gives 50.
        float  fps = 1000 / (Time.unscaledDeltaTime * 1000);
		lastesFpsValues[fpsChecks] = fps;
		fpsChecks++;

		if (fpsChecks >= averangeFpsRecordsSize)
		{
			//calculate averange fps
			float sum = 0;
			float minFps = float.MaxValue;
			float maxFps = 0;

			for (int i = 0; i < lastesFpsValues.Length; i++)
			{
				float curr = lastesFpsValues[i];
				sum += curr;

				if (curr > maxFps)
					maxFps = curr;

				if (curr < minFps)
					minFps = curr;
			}

			sum /= averangeFpsRecordsSize;

			fpsLabel.text = string.Format("AVG {0}\nMIN {1}\nMAX{2}", sum.ToString("F1"), minFps.ToString("F1"), maxFps.ToString("F1"));

			// Resetting the index makes each report cover a fresh, non-overlapping batch of
			// frames.
			fpsChecks = 0;
		}
	}
}
