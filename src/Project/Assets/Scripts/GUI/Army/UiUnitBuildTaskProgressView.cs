/*
 * Shows one unit build task as a progress row and lets the human player cancel it for a partial
 * refund. Setup binds a task and fills the static fields, UpdateMe redraws the fill bar and days
 * left on each call, and TaskFinished reports when the row can be removed. StopBuildingUnit opens
 * the refund popup, and its confirm callback, HandleConfirm, pays the refund and dismisses the
 * task. The taskFinished flag is set by either path and is never cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiUnitBuildTaskProgressView : UiBasicView {

    // Param name
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image slider;
    [SerializeField]
    private Text unitName;
    [SerializeField]
    private Text dayLeft;
    [SerializeField]
    private Text unitNumber;
    [SerializeField]
    private string cancelConfirmKey = "DO_YOU_WANT_CANCEL";
    [SerializeField]
    private string dayLeftKey = "DAYS_LEFT";

    #region private

        // Current Task
        private Army.BuildUnitTask currentTask;

        /// <summary>
        /// Sign that task have been finished.
        /// </summary>
        private bool taskFinished = false;

        /// <summary>
        /// Localized suffix for the days-left label, fetched once by the first Setup; until then
        /// string.Format writes this null as an empty string.
        /// </summary>
        private string dayLeftText = null;

    #endregion

    #region public

        /// <summary>
        /// Get and Set Build Task for setup Progress Task.
        /// </summary>
        public Army.BuildUnitTask CurrentTask
        {
            get
            {
                return currentTask;
            }
            set
            {
                currentTask = value;
            }
        }

    #endregion

    #region Methods

        /// <summary>
        /// Update Build Tasks Progress.
        /// </summary>
        public override void UpdateMe()
        {
            if (currentTask != null)
            {
                // Unity clamps Image.fillAmount to the 0–1 range, so a stage above 1 shows as a
                // full bar.
                slider.fillAmount = currentTask.GetProceessStage();

                dayLeft.text = string.Format("{0} {1}", currentTask.GetDayLeft().ToString(), dayLeftText);
            }
        }

        /// <summary>
        /// Setup task progress params.
        /// </summary>
        /// <param name="buildTask"></param>
        public void Setup(Army.BuildUnitTask buildTask)
        {
            CurrentTask = buildTask;
            icon.sprite = currentTask.unitDeff.UnitSprite;
            unitName.text = currentTask.unitDeff.interialName;
            if (dayLeftText == null)
            {
                dayLeftText = LanguageManager.Instance.GetValue(dayLeftKey);
            }
            // The unit count label is optional; rows whose prefab leaves it unassigned simply skip
            // it.
            if (unitNumber != null)
            {
                unitNumber.text = currentTask.number.ToString();
            }
        }

        /// <summary>
        /// Open confirm window fo stop building unit.
        /// </summary>
        public void StopBuildingUnit()
        {
            if (currentTask != null)
            {
                GlobalPlayer player = PlayerInfo.HumanPlayer;
                // Load units refung effect.
                UnityUiRoot.Instance.ProgramWindow.LoadUnitsRefund(player, currentTask.buildProgram);
                // Show refung window.
                UnityUiRoot.Instance.ProgramWindow.ShowRefundPopup(HandleConfirm, null);
            }
        }

        /// <summary>
        /// Sign that the task is finished.
        /// </summary>
        /// <returns></returns>
        public bool TaskFinished()
        {
            float processStage = currentTask.GetProceessStage();

            // The flag is only ever set, so once the stage reaches 1 this keeps returning true.
            if (processStage >= 1)
            {
                taskFinished = true;
            }

            return taskFinished;
        }

        private void HandleConfirm()
        {
            if (currentTask != null)
            {
                MilitaryUnit unitDef = currentTask.unitDeff;
                GlobalPlayer player = PlayerInfo.HumanPlayer;
                // Refund resources and delete task
                float refundMulti = GlobalManager.Instance.programs.unitBuildProgramDissmistRefundMultiply;
                // The multiplier is applied per unit and truncated before multiplying by the
                // count: cost 75, multiplier 0.5, number 2 gives (int)37.5 = 37, then 37 × 2 = 74.
                player.Economy.Money.ParameterValue += (int)((float)unitDef.GetRecruitmentCost(player) * refundMulti) * currentTask.number;
                player.ActionPoints.ParameterValue += (int)((float)unitDef.recruitmentAPPrice * refundMulti) * currentTask.number;
                player.Army.DismistUnitBuildTask(unitDef);
            }
            // Setting the flag here lets TaskFinished return true straight after a cancel, before
            // the stage reaches 1.
            taskFinished = true;
        }
    #endregion
}
