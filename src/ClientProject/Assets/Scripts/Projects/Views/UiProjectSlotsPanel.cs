/*
 * Keeps one slot view per project implementation slot of the human player. RefreshPanel grows the
 * slot list to the player's slot count and fills the slots in order with programs being
 * implemented that are projects or industry programs. It then empties the remaining visible slots
 * and hides any extra ones. Slots are never destroyed; when the count shrinks they are only
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiProjectSlotsPanel : MonoBehaviour
{
    public GlobalPlayer HumanPlayer { get; private set; }
    public PlayerPrograms ProgramsProvider { get; private set; }

    [SerializeField]
    private UiProjectSlotView slotPrefab;

    private List<UiProjectSlotView> slotsList = new List<UiProjectSlotView>();

    public void Awake()
    {
        HumanPlayer = GlobalManager.Instance.Player;
        ProgramsProvider = HumanPlayer.Programs;
    }
    
    public void RefreshPanel()
    {
        // Re-reads the player and its programs whenever they are still unset.
        if(HumanPlayer == null)
        {
            HumanPlayer = GlobalManager.Instance.Player;
            ProgramsProvider = HumanPlayer.Programs;
        }
        int slotsInUse = ProgramsProvider.TotalProjectImplementationSlots;
        // Negative when the slot count has shrunk, so the loop then creates nothing.
        int slotsToCreate = slotsInUse - slotsList.Count;
        for(int i = 0; i < slotsToCreate; i++)
        {
            CreateNewSlotView();
        }
        int counter = 0;

        foreach (ProgramInProcess p in ProgramsProvider.RunningPrograms)
        {
            if (p.State == Program.ProgramState.Inplementing)
            {                
                if (p.CurrentProgram.IsProject || p.CurrentProgram.IsIndustryProgram)
                {
                    // Programs beyond the available views are counted but not shown.
                    if (counter < slotsList.Count)
                    {
                        UiProjectSlotView view = slotsList[counter];
                        view.LoadProject(p);
                    }
                    counter++;
                }
            }
        }

        for (int i = 0; i < slotsList.Count; i++)
        {
            if (i < slotsInUse)
            {
                slotsList[i].gameObject.SetActive(true);
                // Slots after the last filled one are cleared, so they do not keep showing an
                // older program.
                if(i >= counter)
                {
                    slotsList[i].LoadProject(null);
                }
            }
            else
            {
                slotsList[i].gameObject.SetActive(false);
            }
        }

    }

    private UiProjectSlotView CreateNewSlotView()
    {
        if(slotPrefab == null)
        {
            return null;
        }
        UiProjectSlotView projectSlot = Instantiate(slotPrefab);
        if(projectSlot == null)
        {
            return null;
        }

        // Parented to this panel with unit scale so the panel's layout places it; each new slot
        // starts empty.
        projectSlot.transform.SetParent(transform);
        projectSlot.transform.localScale = Vector3.one;
        projectSlot.LoadProject(null);
        projectSlot.gameObject.SetActive(true);
        slotsList.Add(projectSlot);
        return projectSlot;
    }

}
