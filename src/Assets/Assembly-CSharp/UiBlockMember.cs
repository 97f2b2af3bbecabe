/*
 * Shows the current player's trade block status. With no block it shows the not-member text.
 * Otherwise it shows a leader or member text, puts the block name in Label, and, when memberRoot
 * is set, shows one flag icon per player in the block. Icons come from a pool that only grows, and
 * surplus slots are hidden rather than destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Member of trade block description - have or not, name, flags
/// </summary>
public class UiBlockMember : UiBasicView
{
    public Text notMemberOfBlock;

    public Text memberOfBlock;

    public string memberBlockKey = "MEMBER";
    public string leaderBlockKey = "LEADER";

    /// <summary>
    /// Both texts are localised once in Awake from memberBlockKey and leaderBlockKey.
    /// </summary>
    private string memberText;
    private string leaderText;

    [SerializeField]
    private GameObject memberRoot;
    [SerializeField]
    private UiBlockMemeberIcon memberPrefab;

    private List<UiBlockMemeberIcon> membersIconSlots = new List<UiBlockMemeberIcon>();

    protected override void Awake()
    {
        base.Awake();

        memberText = LanguageManager.Instance.GetValue(memberBlockKey);
        leaderText = LanguageManager.Instance.GetValue(leaderBlockKey);
    }

    public override void UpdateMe()
    {
        // With no player, the current display is left as it is.
        if (CurrentPlayer == null)
            return;

        if (CurrentPlayer.MemberOfBlock == null) {
            notMemberOfBlock.gameObject.SetActive(true);
            memberOfBlock.gameObject.SetActive(false);
            Label.gameObject.SetActive(false);

            if (memberRoot != null) {
                memberRoot.SetActive(false);
            }
        }
        else {
            notMemberOfBlock.gameObject.SetActive(false);
            if (CurrentPlayer.MemberOfBlock.IsPlayerLeader(CurrentPlayer))
            {
                memberOfBlock.text = leaderText;
            }
            else
            {
                memberOfBlock.text = memberText;
            }
            memberOfBlock.gameObject.SetActive(true);
            Label.gameObject.SetActive(true);
            Label.text = CurrentPlayer.MemberOfBlock.BlockName;

            if (memberRoot != null) {
                memberRoot.SetActive(true);

                List<GlobalPlayer> allPlayers = CurrentPlayer.MemberOfBlock.PlayersInBlock;
                // Example: 3 pooled icons and 5 players create 2 more icons. A later refresh with
                // 2 players hides slots 2 to 4.
                if (membersIconSlots.Count < allPlayers.Count) {
                    int missingIcons = allPlayers.Count - membersIconSlots.Count;
                    for (int i = 0; i < missingIcons; i++) {
                        UiBlockMemeberIcon tempIcon = (UiBlockMemeberIcon)Instantiate(memberPrefab);
                        tempIcon.transform.SetParent(memberRoot.transform);
                        // Resets the scale after reparenting, because SetParent keeps world scale
                        // by default and the parent's scale would otherwise carry over to the
                        // icon.
                        tempIcon.transform.localScale = Vector3.one;
                        membersIconSlots.Add(tempIcon);
                    }
                }

                for (int i = 0; i < membersIconSlots.Count; i++) {
                    UiBlockMemeberIcon memberIcon = membersIconSlots[i];
                    if (i < allPlayers.Count) {
                        // Refresh must run before the icon is shown, since its tooltip and click
                        // read the player set there.
                        memberIcon.Refresh(allPlayers[i]);
                        memberIcon.gameObject.SetActive(true);
                    }
                    else {
                        memberIcon.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
