/*
 * Side icon that follows a war theatre for the human player. Update advances through stages, doing
 * at most one per frame. First it takes the theatre from the notification's war, then it finds the
 * player's participator, then it shows preparation progress until the ready day. After that it
 * shows signed progress on a positive or negative bar until the theatre ends, when it swaps two
 * object sets once and stops. SetNotification must supply a WarNotification before the first
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarNotificationIcon : SideNotificationIcon
{
    [SerializeField]
    private UIProgressBar positiveProgressBar;
    [SerializeField]
    private UIProgressBar negativeProgressBar;
    [SerializeField]
    private UIProgressBar preparationProgressBar;
    [SerializeField]
    private GameObject negativeLabel;
    [SerializeField]
    private GameObject positiveLabel;
    [SerializeField]
    private GameObject preparationIcon;
    [SerializeField]
    private List<GameObject> objectsToHide;
    [SerializeField]
    private List<GameObject> objectsToShow;

    /// <summary>
    /// Both flags only ever turn from false to true here, so a theatre that is ready or ended never
    /// goes back a stage.
    /// </summary>
    private bool theatreEnded = false;
    private bool theatreIsReady = false;

    private WarNotification currentNotification;
    private TheatreParticipator playerParticipator;
    private TheatreOfWar currentTheatre;

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (notification is WarNotification)
        {
            currentNotification = notification as WarNotification;
        }
    }

    private void Update()
    {
        // Each branch is one stage, so the first frame only fetches the theatre and nothing is
        // drawn yet.
        if(currentTheatre == null)
        {
            currentTheatre = currentNotification.CurrentWar.Theatre;
        }
        else if(currentTheatre != null && playerParticipator == null)
        {
            playerParticipator = currentTheatre.GetParticipator(HumanPlayer);
            // When the human is not a direct participator but the right side is riot-controlled by
            // a human, that side is followed instead; if no participator is found, this stage
            // repeats every frame and later stages never run.
            if(playerParticipator == null && currentTheatre.RightSidePlayer.IsRiotControlledByHuman)
            {
                playerParticipator = currentTheatre.RightSidePlayer;
            }
        }
        else if(!theatreIsReady)
        {            
            HandlePreparation();
        }
        else if(!theatreEnded && (currentTheatre.TheatreState == TheatreOfWar.State.WasEnded || currentTheatre.TheatreState == TheatreOfWar.State.WasFinished))
        {
            ToggleObjects(objectsToShow, true);
            ToggleObjects(objectsToHide, false);
            theatreEnded = true;
        }
        else if(!theatreEnded)
        {
            HandleTheatreProgress();
        }
    }

    private void HandlePreparation()
    {
        int currentTime = GlobalManager.Instance.timer.GetCurentTime();
        // Ready as soon as the current day reaches DayWhenBeReady; from then on this method is not
        // called again.
        theatreIsReady = currentTime >= currentTheatre.DayWhenBeReady;
        if (theatreIsReady)
        {
            preparationIcon.SetActive(false);
            preparationProgressBar.gameObject.SetActive(false);
            // objectsToHide are shown for the fighting phase and hidden again when the theatre
            // ends.
            ToggleObjects(objectsToHide, true);
        }
        else
        {
            float beginDay = currentTheatre.DayWhenAccept;
            float current = (float)currentTime;
            float currentDistance = current - beginDay;
            // Fraction of the preparation time elapsed, e.g. accepted on day 10, now day 13,
            // DayToExecute 6 gives 3/6 = 0.5.
            float preparationProcess = currentDistance / currentTheatre.DayToExecute;
            preparationProgressBar.value = preparationProcess;
        }
    }

    private void HandleTheatreProgress()
    {
        // Signed percentage scaled to a fraction, e.g. -30 becomes -0.3, which empties the
        // positive bar and fills the negative bar to 0.3; exactly 0 counts as positive.
        float progressValue = currentTheatre.GetProgressForParticipator(playerParticipator)/100f;
        bool progressIsPositive = progressValue >= 0;

        positiveLabel.SetActive(progressIsPositive);
        negativeLabel.SetActive(!progressIsPositive);
        if(progressIsPositive)
        {
            negativeProgressBar.value = 0;
            positiveProgressBar.value = progressValue;
        }
        else
        {
            positiveProgressBar.value = 0;
            negativeProgressBar.value = -progressValue;
        }
    }

    /// <summary>
    /// Sets every object in the list active or inactive together.
    /// </summary>
    private void ToggleObjects(List<GameObject> objectsList, bool show)
    {
        foreach (GameObject item in objectsList)
        {
            item.SetActive(show);
        }
    }
}
