/*
 * Shows a random graphic of the current operation and swaps it for another after a random
 * duration. Time is counted only while the game timer exists and is not paused. Changing
 * CurrOperation or re-enabling the object starts a new cycle at once.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiOperationImageSlideshow : MonoBehaviour
{
    private OperationImageSettings imagesSettings;
    private Timer timer;
    private float runningTime;
    /// <summary>
    /// Starts at one second until the first NewCycle draws a duration from the image settings.
    /// </summary>
    private float switchTime = 1;

    private Operation currOperation;

    [SerializeField]
    private Image operationImage;


    public Operation CurrOperation
    {
        get
        {
            return currOperation;
        }
        set
        {
            if (currOperation != value)
            {
                currOperation = value;
                NewCycle();
            }
            else
            {
                currOperation = value;
            }
        }
    }

    protected void Awake()
    {
        imagesSettings = GlobalManager.Instance.war.operationsImages;
        timer = GlobalManager.Instance.timer;
    }

    private void OnEnable()
    {
        NewCycle();
    }

    protected void Update()
    {
        if (timer != null && timer.IsPaused == false)
        {
            runningTime += Time.deltaTime;
            if (runningTime > switchTime)
            {
                NewCycle();
            }
        }
    }

    private void NewCycle()
    {
        // With no operation or no image settings the cycle is not reset, so the image stays as it
        // is.
        if (CurrOperation != null && imagesSettings != null)
        {
            runningTime = 0;
            switchTime = imagesSettings.GetRandomDuration();
            operationImage.sprite = CurrOperation.GetRandomGraphic();
        }
    }
}
