/*
 * Hint bar that listens to the notification center for HintNotification items and shows one hint
 * at a time. Earlier hints are kept in a linked list used as a stack. A new hint replaces the
 * shown one, which is pushed to the front of the list. Clicking the bar expires the shown hint and
 * pops the next one. A right click, when hints are queued, empties the list and hides the bar.
 * Update grows the bar toward its visible height or snaps it to its hidden height, and shows a
 * counter of queued hints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiHintPanel : UiBasicView, IPointerClickHandler
{
    [SerializeField] private Text hintLabel = default;

    [SerializeField] private GameObject counterObject = default;
    [SerializeField] private Text counterLabel = default;

    [SerializeField] private float barInvisibleHeight = default;
    [SerializeField] private float barVisibleHeight = default;

    [SerializeField] private float animationSpeed = 100f;

    [SerializeField] private RectTransform panelTransform = default;

    private HintNotification currentHint = default;

    [SerializeField] private string newHintAnimationTrigger = string.Empty;

    public NotificationCenter CurrentNotificationCenter { get; private set; }

    public LinkedList<HintNotification> NotificationsList { get; private set; }

    public LanguageManager Localizer { get; private set; }

    /// <summary>
    /// Setting the current hint also drives the bar: null hides it and clears the label, and any
    /// other value shows it with the formatted message.
    /// </summary>
    public HintNotification CurrentHint
    {
        get
        {
            return currentHint;
        }
        private set
        {
            currentHint = value;
            if (currentHint == null)
            {
                IsBarVisible = false;
                hintLabel.text = string.Empty;
            }
            else
            {
                IsBarVisible = true;
                hintLabel.text = GetMessage(currentHint);
            }
        }
    }

    public bool IsBarVisible { get; private set; }

    /// <summary>
    /// Queue size seen on the previous Update, so the counter label is rewritten only when the
    /// count changes.
    /// </summary>
    private int PreviousCount { get; set; }

    private Animator CurrentAnimator { get; set; }

    private int NewHintAnimationTrigger { get; set; }

    protected override void Awake()
    {
        base.Awake();

        NotificationsList = new LinkedList<HintNotification>();
        CurrentNotificationCenter = GlobalManager.Instance.notificationCenter;
        Localizer = LanguageManager.Instance;

        CurrentAnimator = GetComponent<Animator>();
        // The trigger name is hashed once here, so later SetTrigger calls use the integer id.
        NewHintAnimationTrigger = Animator.StringToHash(newHintAnimationTrigger);

        CurrentNotificationCenter.OnNewNotification += OnNewNotification;
    }

    public void OnHintPanelClick()
    {
        if (CurrentHint != null)
        {
            // The clicked hint is marked expired before the next one is taken from the front of
            // the list, so the most recently replaced hint comes back first.
            CurrentHint.HasExpired = true;
            if (NotificationsList.Count > 0)
            {
                CurrentHint = NotificationsList.First.Value;
                NotificationsList.RemoveFirst();
            }
            else
            {
                CurrentHint = null;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the right button reacts, and only when hints are queued. The list is emptied and
        // the shown hint cleared.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (NotificationsList.Count > 0)
            {
                NotificationsList.Clear();
                CurrentHint = null;
            }
        }
    }

    private void OnNewNotification(GameNotification newNotification)
    {
        if (newNotification is HintNotification)
        {
            HintNotification newHint = newNotification as HintNotification;
            if (CurrentHint == null)
            {
                CurrentHint = newHint;
            }
            else
            {
                // The shown hint is pushed to the front. If the list then exceeds
                // HintNotificationsLimit, the entry at the back is dropped. With a limit of 3 and
                // three queued hints, a fourth push removes the hint that was queued earliest.
                NotificationsList.AddFirst(CurrentHint);
                CurrentHint = newHint;
                if (NotificationsList.Count > CurrentNotificationCenter.HintNotificationsLimit)
                {
                    NotificationsList.RemoveLast();
                }

                // The blink animation plays only when a hint replaces another, not when the bar
                // was empty.
                AnimatePanelBlink();
            }
        }
    }

    private void AnimatePanelBlink()
    {
        if (CurrentAnimator != null)
        {
            CurrentAnimator.SetTrigger(NewHintAnimationTrigger);
        }
    }

    private void OnDestroy()
    {
        if (CurrentNotificationCenter != null)
        {
            // Unsubscribing stops the center from calling back into a destroyed panel.
            CurrentNotificationCenter.OnNewNotification -= OnNewNotification;
        }
    }

    private void Update()
    {
        if (!IsBarVisible)
        {
            // Hiding is instant, while showing is animated.
            MinimizeView(Time.deltaTime);
        }
        else
        {
            MaximizeView(Time.deltaTime);
        }

        // When the list is empty, the counter is hidden and PreviousCount is reset to 0, so the
        // next check sees no change. Any other change in count shows the counter and writes the
        // new number.
        int count = NotificationsList.Count;
        if (count == 0)
        {
            ToggleCounter(false);
            PreviousCount = 0;
        }

        if (count != PreviousCount)
        {
            ToggleCounter(true);
            PreviousCount = count;
            counterLabel.text = count.ToString();
        }
    }

    private void MinimizeView(float deltaTime)
    {
        float currHeight = panelTransform.sizeDelta.y;
        if (currHeight != barInvisibleHeight)
        {
            panelTransform.sizeDelta = new Vector2(panelTransform.sizeDelta.x, barInvisibleHeight);
        }
    }

    private void MaximizeView(float deltaTime)
    {
        float currHeight = panelTransform.sizeDelta.y;
        if (currHeight != barVisibleHeight)
        {
            // MoveTowards advances by at most animationSpeed units per second. At the default of
            // 100 and 0.02 s per frame, the height grows by 2 each frame until it reaches
            // barVisibleHeight. The clamp keeps the result between the two heights.
            float newHeightValue = Mathf.MoveTowards(currHeight, barVisibleHeight, animationSpeed * deltaTime);
            newHeightValue = Mathf.Clamp(newHeightValue, barInvisibleHeight, barVisibleHeight);
            panelTransform.sizeDelta = new Vector2(panelTransform.sizeDelta.x, newHeightValue);
        }
    }

    private void ToggleCounter(bool state)
    {
        if (counterObject.activeSelf != state)
        {
            counterObject.SetActive(state);
        }
    }

    private string GetMessage(HintNotification notification)
    {
        string firstString = string.Empty;
        string secondString = string.Empty;
        if (notification.FirstString != null)
        {
            firstString = notification.FirstString;
        }

        if (notification.SecondString != null)
        {
            secondString = notification.SecondString;
        }

        string mainText = null;
        // The title is either a localization key or literal text, and DateString is appended to
        // it. The result is a format string whose {0} and {1} receive FirstString and
        // SecondString, with null ones replaced by empty strings.
        if (!notification.DontNeedLocalization)
        {
            mainText = Localizer.GetValue(notification.NotificationTitle) + notification.DateString;
        }
        else
        {
            mainText = notification.NotificationTitle + notification.DateString;
        }
        return string.Format(mainText, firstString, secondString);
    }
}
