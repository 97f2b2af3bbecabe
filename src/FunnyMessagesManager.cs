/*
 * Shows a localized popup message drawn from a group picked by a string id. Awake registers the
 * singleton, and Start localizes the popup title and every group's keys. During actual gameplay
 * only, ShowFunnyMessage looks up the group and opens an OK popup. Each group either cycles
 * through its messages in order or picks one at random.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class FunnyMessagesManager : MonoBehaviour
{
    private static FunnyMessagesManager instance;
    [SerializeField]
    private string popupTitleKey;
    private string popupTitle;
    [SerializeField]
    private List<MessagesType> messagesTypes = new List<MessagesType>();

    public static FunnyMessagesManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Localize appends to each group's message list, so the groups are filled here once, after
    /// every Awake has run.
    /// </summary>
    private void Start()
    {
        popupTitle = LanguageManager.Instance.GetValue(popupTitleKey);

        LanguageManager localizator = LanguageManager.Instance;

        for (int i = 0; i < messagesTypes.Count; i++)
        {
            messagesTypes[i].Localize(localizator);
        }
    }

    public void ShowFunnyMessage(string idType)
    {
        if (GlobalManager.Instance.gameStage != GlobalManager.GameStage.actualyGame)
        {
            return;
        }

        // If no group matches, the popup still opens with a null message; when several groups
        // share an id, the last match is used.
        string message = null;

        for (int i = 0; i < messagesTypes.Count; i++)
        {
            if (messagesTypes[i].Id == idType)
            {
                message = messagesTypes[i].GetFunnyMessage();
            }
        }

        UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, popupTitle, message, UiPopupSetupManager.PopupType.empty, true);
    }

    [Serializable]
    public class MessagesType
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private bool randomMsg;
        [SerializeField]
        private List<string> messagesKey = new List<string>();
        private List<string> messages = new List<string>();
        private int index;

        public string Id { get { return id; } }

        public void Localize(LanguageManager localizer)
        {
            for (int i = 0; i < messagesKey.Count; i++)
            {
                string localizedMessage = localizer.GetValue(messagesKey[i]);
                // The [br] markers in the localized text become line breaks.
                localizedMessage = localizedMessage.Replace("[br]", "\n");
                messages.Add(localizedMessage);
            }
        }

        public string GetFunnyMessage()
        {
            if (messages.Count == 0)
            {
                return "empty list";
            }

            // In order mode the method returns the message at index and then advances, wrapping to
            // 0; with three messages, calls return 0, 1, 2, 0.
            if (!randomMsg)
            {
                string message = messages[index];
                index++;

                if (index >= messages.Count)
                {
                    index = 0;
                }

                return message;
            }

            return messages[UnityEngine.Random.Range(0, messages.Count)];
        }
    }
}
