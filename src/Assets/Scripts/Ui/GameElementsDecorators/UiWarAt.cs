using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiWarAt : UiBasicView {
    [SerializeField]
    private GameObject warsRoot;
    [SerializeField]
    private UiWarAtWarIcon warPrefab;
    protected string inWarWith;
    [SerializeField]
    protected string inWarWithKey = "IN_WAR_WITH";
    private List<UiWarAtWarIcon> warIconSlots = new List<UiWarAtWarIcon>();
    private List<GlobalPlayer> enemies = new List<GlobalPlayer>(20);

    #region Unity Methods
    private void Start() {
        this.inWarWith = LanguageManager.Instance.GetValue(inWarWithKey);
    }

    #endregion

    #region Public Methods
    public override void UpdateMe() {
        if (CurrentPlayer.InWar) {
            List<War> wars = CurrentPlayer.RunningWars;
            SetupWars(CurrentPlayer.RunningWars);

            int missingSlots = this.enemies.Count - warIconSlots.Count;
            for (int i = 0; i < missingSlots; i++) {
                UiWarAtWarIcon warSlot = Instantiate(warPrefab);
                warSlot.transform.SetParent(warsRoot.transform);
                warSlot.transform.localScale = Vector3.one;
                warIconSlots.Add(warSlot);
            }

            for (int i = 0; i < warIconSlots.Count; i++) {
                UiWarAtWarIcon warIconSlot = warIconSlots[i];
                if (i < enemies.Count) {
                    warIconSlot.Refresh(enemies[i]);
                    warIconSlot.gameObject.SetActive(true);
                } else {
                    warIconSlot.gameObject.SetActive(false);
                }
            }
            base.gameObject.SetActive(true);
        } else {
            base.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Private Methods
    private void SetupWars(List<War> wars) {
        this.enemies.Clear();
        for (int i = 0; i < wars.Count; i++) {
            War war = wars[i];
            if (war.AttackersLider == null || war.DefendersLider == null) { continue; }
            GlobalPlayer currentPlayerLider = CurrentPlayer.MemberOfBlock != null ? CurrentPlayer.MemberOfBlock.Leader : CurrentPlayer;
            GlobalPlayer currentEnemyLider = null;
            if (war.AttackersLider == currentPlayerLider) {
                currentEnemyLider = war.DefendersLider;
            } else {
                currentEnemyLider = war.AttackersLider;
            }
            if (currentEnemyLider.MemberOfBlock != null) {
                for (int j = 0; j < currentEnemyLider.PlayersInBlock.Count; j++) {
                    enemies.Add(currentEnemyLider.PlayersInBlock[j]);
                }
            } else {
                enemies.Add(currentEnemyLider);
            }
        }
    }
    #endregion
}
