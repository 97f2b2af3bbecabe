using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// WARNING - This class order up on evertick - In Game screen can been seen any hovering problem if you using timerLoopType = TimerLoop.Type.GuiUpdate;
/// </summary>
public class MenuPage : MonoBehaviour, ITick {
    [SerializeField]
    protected bool isLiveUpdate = true;

    private static TimerLoop.Type timerLoopType = TimerLoop.Type.GuiUpdate;

    private List<MenuItemView> menuItems = new List<MenuItemView>();


    public void AddMenuItems(MenuItemView item) {
        menuItems.Add(item);
    }

    public void Tick() {
        if (gameObject.activeSelf) {
            for (int i = 0; i < menuItems.Count; i++) {
                menuItems[i].UpdateMe();
            }
        }
    }

    IEnumerator Start() {
        while (GlobalManager.Instance == null || GlobalManager.Instance.timer == null) {
            yield return new WaitForEndOfFrame();
        }

        if (isLiveUpdate) {
            GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
        }
    }

    void OnDestroy() {
        if (isLiveUpdate) {
            GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);
        }
    }
}
