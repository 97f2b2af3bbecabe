/*
 * Side notification raised while some provinces have high separatism. Each use of its action moves
 * to the next such province, selects it, points the camera at it and switches the map and menu to
 * the society view. UpdateState marks the notification expired once the manager is missing or
 * reports no such provinces.
 */
using System.Collections.Generic;
using Realpolitiks.Separatism;
using UnityEngine;

public class SeparatismLevelNotification : GameNotification
{
    private class SeparatismLevelAction : BaseAction
    {
        public SeparatismLevelAction(SeparatismListManager separatismManager)
        {
            CurrentSeparatismManager = separatismManager;
            HighSeparatismLevelsList = separatismManager.ProvincesWithHighSeparatismLevel;
            // Starting at -1 makes the first Execute show index 0.
            CurrentIndex = -1;
            CameraSelector = GlobalManager.Instance.camSelector;
        }

        public SeparatismListManager CurrentSeparatismManager { get; private set; }

        private List<PlayerProvince> HighSeparatismLevelsList { get; set; }

        private int CurrentIndex { get; set; }

        private CameraController CameraSelector { get; set; }

        public override void Execute()
        {
            var listCount = HighSeparatismLevelsList.Count;
            if (listCount <= 0)
            {
                return;
            }

            // Advances and wraps around: with 3 provinces the index goes 0, 1, 2, 0. If the list
            // has shrunk below the stored index, it restarts at 0.
            CurrentIndex++;
            CurrentIndex = CurrentIndex < listCount ? CurrentIndex : 0;

            var separatismProvince = HighSeparatismLevelsList[CurrentIndex];
            // A null entry, or a province without a map instance, is skipped for this use but
            // still takes up its turn in the cycle.
            if (separatismProvince != null && separatismProvince.InstanceOnMap != null)
            {
                CameraSelector.SelectProvince(separatismProvince.InstanceOnMap);
                CameraSelector.SetTarget(separatismProvince.InstanceOnMap.Pos);

                var gameManager = GlobalManager.Instance;
                gameManager.WorldData.MapContextView.SetContext(MapContextView.ContexView.SOCIETY);
                UnityUiRoot.Instance.ContextViewMenu.SetMapContex(MapContextView.ContexView.SOCIETY);
            }
        }
    }

    public SeparatismLevelNotification(SeparatismListManager separatismManager)
        : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.INTERNAL_INFO, IconNotificationType.HIGH_SEPARATISM_LEVEL)
    {
        CurrentSeparatismManager = separatismManager;
        NotificationAction = new SeparatismLevelAction(CurrentSeparatismManager);
    }

    public override void UpdateState()
    {
        base.UpdateState();

        if (CurrentSeparatismManager == null || CurrentSeparatismManager.ProvincesWithHighSeparatismLevel.Count == 0)
        {
            HasExpired = true;
        }
    }

    public SeparatismListManager CurrentSeparatismManager { get; private set; }
}
