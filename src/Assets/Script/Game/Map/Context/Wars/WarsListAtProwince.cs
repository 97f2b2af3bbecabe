/*
 * Keeps the war and spy operation widgets shown above a province on the map. At a capital,
 * UpdateWarList grows a pool of war widgets to match the player's running wars and hides the
 * spares; when wars are not drawn, it destroys all of them. UpdateSpyOpsList reuses a pool of spy
 * widgets, one for each of the human player's implementing programs aimed at this player, and
 * hides the rest. UpdatePositions stacks the elements upward from zero by their visibility, so it
 * matches the current lists only when run after both updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarsListAtProwince : MonoBehaviour
{
    [SerializeField]
    private WarLayout warGuiPrefab;
    [SerializeField]
    private SpyOpsAtProvinceWidget spyOpsPrefab;

    [SerializeField]
    private Transform listRoot;

    private int usedWarWidgets = 0;
    /// <summary>
    /// Index of the next free spy widget. It is reset at the start of each UpdateSpyOpsList and
    /// advanced by GetSpyOpsWidget.
    /// </summary>
    private int usedSpyOpsWidgets = 0;

    [SerializeField]
    private float distanceBetweenWarUi = 18f;
    [SerializeField]
    private float distanceBetweenProgramUi = 16f;

    private List<WarLayout> warsWidgets = new List<WarLayout>();
    private List<SpyOpsAtProvinceWidget> spyOpsWidgets = new List<SpyOpsAtProvinceWidget>();

    public void UpdateWarList(GlobalPlayer player, PlayerProvince province)
    {
        usedWarWidgets = 0;
        bool isCapital = province.IsCapitalProvince;
        bool drawWars = false;
        // Wars are drawn for a player outside any block or for a block's leader; other block
        // members get none.
        if(player.MemberOfBlock == null)
        {
            drawWars = true;
        }
        else if(player.MemberOfBlock.Leader == player)
        {
            drawWars = true;
        }
        List<War> wars = player.RunningWars;
        if (drawWars && isCapital)
        {
            // Only missing widgets are created; surplus widgets are hidden in the loop below and
            // not removed.
            int warsToAdd = wars.Count - warsWidgets.Count;
            if(warsToAdd > 0)
            {
                for(int i = 0; i < warsToAdd; i++)
                {
                    AddWarGui();
                }
            }
            for(int i = 0; i < warsWidgets.Count; i++)
            {
                if(i < wars.Count)
                {
                    warsWidgets[i].UpdateWar(wars[i], player);
                    if(!warsWidgets[i].gameObject.activeSelf)
                    {
                        warsWidgets[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (warsWidgets[i].gameObject.activeSelf)
                    {
                        warsWidgets[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // When wars are not drawn, the whole pool is destroyed and cleared, so the next
            // drawing pass instantiates the widgets again.
            if (warsWidgets.Count > 0)
            {
                for (int i = 0; i < warsWidgets.Count; i++)
                {
                    Destroy(warsWidgets[i].gameObject);
                }
                warsWidgets.Clear();
            }
        }
    }

    public void UpdateSpyOpsList(GlobalPlayer player, PlayerProvince province)
    {
        usedSpyOpsWidgets = 0;
        
        bool isCapital = province.IsCapitalProvince;
        GlobalPlayer humanPlayer = GlobalManager.Instance.Player;
        // Only the human player's programs are scanned, so spy operations appear only for that
        // player's programs.
        foreach (ProgramInProcess prog in humanPlayer.Programs.RunningPrograms)
        {
            if (isCapital && prog.OtherPlayer == player && prog.State == Program.ProgramState.Inplementing)
            {
                SpyOpsAtProvinceWidget ui = GetSpyOpsWidget();
                if (!ui.gameObject.activeSelf)
                {
                    ui.gameObject.SetActive(true);
                }
                ui.UpdateSpy(prog);
            }
        }

        // Widgets beyond those used in this pass are hidden but kept for reuse.
        for (int i = usedSpyOpsWidgets; i < spyOpsWidgets.Count; i++)
        {
            if (spyOpsWidgets[i].gameObject.activeSelf)
            {
                spyOpsWidgets[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdatePositions(GameObject capitalStuff, GameObject specialBonus, GameObject mapDeal)
    {
        float distance = 0;

        // With no capital elements shown, the bonus moves down by three quarters of the program
        // spacing. With the default spacings of 16 and 18, it sits at -12 and the next element at
        // 6.
        if (specialBonus.activeSelf)
        {
            if(!capitalStuff.activeSelf)
            {
                distance -= distanceBetweenProgramUi * 0.75f;
            }
            specialBonus.transform.localPosition = Vector3.up * distance;

            distance += distanceBetweenWarUi;
        }

        if(mapDeal.activeSelf)
        {
            mapDeal.transform.localPosition = Vector3.up * distance;

            distance += distanceBetweenWarUi;
        }

        // Only active war widgets take a slot, each 18 units above the last with the default
        // spacing.
        for (int i = 0; i < warsWidgets.Count; i++)
        {
            if (warsWidgets[i].gameObject.activeSelf)
            {
                warsWidgets[i].transform.localPosition = Vector3.up * distance;

                distance += distanceBetweenWarUi;
            }
        }

        // Spy widgets are stacked in pool order using the war spacing.
        for (int i = 0; i < spyOpsWidgets.Count; i++)
        {
            spyOpsWidgets[i].transform.localPosition = Vector3.up * distance;

            distance += distanceBetweenWarUi;
        }
    }

    private SpyOpsAtProvinceWidget GetSpyOpsWidget()
    {
        // Creates a widget only when every pooled one is already used in this pass.
        if (usedSpyOpsWidgets >= spyOpsWidgets.Count)
        {
            AddSpyOpsGui();
        }
        SpyOpsAtProvinceWidget ui = spyOpsWidgets[usedSpyOpsWidgets];
        usedSpyOpsWidgets++;

        return ui;
    }

    private void AddWarGui()
    {
        WarLayout ui = Instantiate(warGuiPrefab);
        // Parenting under listRoot and then resetting rotation, scale and position places the new
        // widget at the list origin in listRoot's space; AddSpyOpsGui does the same.
        ui.transform.SetParent(listRoot);
        ui.transform.localRotation = Quaternion.identity;
        ui.transform.localScale = Vector3.one;
        ui.transform.localPosition = Vector3.zero;
        warsWidgets.Add(ui);
    }

    private void AddSpyOpsGui()
    {
        SpyOpsAtProvinceWidget ui = Instantiate(spyOpsPrefab);
        ui.transform.SetParent(listRoot);
        ui.transform.localRotation = Quaternion.identity;
        ui.transform.localScale = Vector3.one;
        ui.transform.localPosition = Vector3.zero;
        spyOpsWidgets.Add(ui);
    }
}
