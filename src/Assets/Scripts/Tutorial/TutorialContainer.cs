/*
 * Serializable data for one tutorial: its id, a title key, display flags, a list of pages, a
 * side-menu element id and a list of arrow ids. It also tracks a current page. GetNextPage and
 * GetPreviousPage move through the pages with wraparound and notify the tutorial manager after
 * each move. SetCurrentPosition jumps to a page, and LoadLocalization resolves the title and every
 * page's text through a LanguageManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialContainer
{
    [SerializeField]
    private string tutorialId;
    [SerializeField]
    private string tutorialTitleKey;

    [SerializeField]
    private bool dontShow;
    [SerializeField]
    private bool isTutorialHint;

    [SerializeField]
    private bool showSideMenuPosition;

    public bool showInEditor;

    [SerializeField]
    private List<TutorialPage> tutorialPages = new List<TutorialPage>();

    [SerializeField]
    private string sideMenuElementId = string.Empty;

    [SerializeField]
    private List<string> tutorialArrowIds = new List<string>();

    /// <summary>
    /// Zero-based index into tutorialPages. It has no SerializeField attribute, so it is not stored
    /// and starts at 0 on each new instance.
    /// </summary>
    private int currentIndex;

    public TutorialContainer()
    {
    }

    /// <summary>
    /// One-based page number for display. It reads 1 even before any page is chosen, because
    /// currentIndex starts at 0.
    /// </summary>
    public int CurrentPageIndex
    {
        get
        {
            return currentIndex + 1;
        }
    }

    /// <summary>
    /// Returns null for a tutorial with no pages instead of indexing an empty list.
    /// </summary>
    public TutorialPage FirstPage
    {
        get
        {
            if(PagesCount > 0)
            {
                return TutorialPages[0];
            }
            else
            {
                return null;
            }
        }
    }

    public int PagesCount
    {
        get
        {
            return tutorialPages.Count;
        }
    }

    public string TutorialId
    {
        get
        {
            return tutorialId;
        }
        set
        {
            tutorialId = value;
        }
    }

    public string TutorialTitleKey
    {
        get
        {
            return tutorialTitleKey;
        }
        set
        {
            tutorialTitleKey = value;
        }
    }


    /// <summary>
    /// This stays null until LoadLocalization runs.
    /// </summary>
    public string TutorialTitle { get; private set; }

    public bool DontShow
    {
        get
        {
            return dontShow;
        }
        set
        {
            dontShow = value;
        }
    }

    public bool IsTutorialHint
    {
        get
        {
            return isTutorialHint;
        }
        set
        {
            isTutorialHint = value;
        }
    }

    public List<TutorialPage> TutorialPages
    {
        get
        {
            return tutorialPages;
        }
        set
        {
            tutorialPages = value;
        }
    }

    public bool ShowSideMenuPosition
    {
        get
        {
            return showSideMenuPosition;
        }
        set
        {
            showSideMenuPosition = value;
        }
    }

    public string SideMenuElementId
    {
        get
        {
            return sideMenuElementId;
        }
        set
        {
            sideMenuElementId = value;
        }
    }

    public List<string> TutorialArrowId
    {
        get
        {
            return tutorialArrowIds;
        }
        set
        {
            tutorialArrowIds = value;
        }
    }

    public TutorialPage CurrentPage { get; private set; }

    /// <summary>
    /// An index outside 0..PagesCount-1 is ignored, and both the index and the current page stay
    /// unchanged. This call does not notify the tutorial manager.
    /// </summary>
    public void SetCurrentPosition(int pageIndex)
    {
        if(pageIndex >= 0 && pageIndex < PagesCount)
        {
            currentIndex = pageIndex;
            CurrentPage = TutorialPages[currentIndex];
        }
    }

    /// <summary>
    /// The title key is resolved here, then each page localizes itself with the same
    /// LanguageManager.
    /// </summary>
    public void LoadLocalization(LanguageManager languageManager)
    {
        TutorialTitle = languageManager.GetValue(TutorialTitleKey);

        foreach(TutorialPage page in TutorialPages)
        {
            page.LoadLocalization(languageManager);
        }
    }

    /// <summary>
    /// Moves forward and wraps around. With 3 pages, no current page goes to 0, then 0 to 1, 1 to
    /// 2, and 2 back to 0. With no pages it sets and returns null without notifying.
    /// </summary>
    public TutorialPage GetNextPage()
    {
        int pageCount = tutorialPages.Count;
        if(pageCount == 0)
        {
            CurrentPage = null;
            return CurrentPage;
        }

        if(CurrentPage == null)
        {
            currentIndex = 0;
        }
        else if(currentIndex >= pageCount - 1)
        {
            currentIndex = 0;
        }
        else
        {
            currentIndex++;
        }

        CurrentPage = TutorialPages[currentIndex];

        // The tutorial manager is notified after every successful move, not after
        // SetCurrentPosition.
        GlobalManager.Instance.tutorials.NotifyTutorialHint();

        return CurrentPage;
    }

    /// <summary>
    /// Moves backward and wraps around. With 3 pages, no current page or index 0 goes to index 2,
    /// and any other index drops by 1. An empty page list returns null without notifying.
    /// </summary>
    public TutorialPage GetPreviousPage()
    {
        int pageCount = tutorialPages.Count;
        if (pageCount == 0)
        {
            CurrentPage = null;
            return CurrentPage;
        }

        if (CurrentPage == null)
        {
            currentIndex = pageCount - 1;
        }
        else if (currentIndex <= 0)
        {
            currentIndex = pageCount - 1;
        }
        else
        {
            currentIndex--;
        }

        CurrentPage = TutorialPages[currentIndex];

        GlobalManager.Instance.tutorials.NotifyTutorialHint();

        return CurrentPage;
    }
}
