/*
 * Shows the current player's political system: its name, its icon, its current and target values,
 * and sliders whose two dividers mark where the second and third systems begin. The three Show
 * methods open the modifiers window for one system type each. UpdateMe returns early when there is
 * no current player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPoliticSystem : UiBasicView {
    public Image currentSystemIcon;
    public Text systemValue;
    public Text systemValueTarget;
    public Sprite activeSystem;
    public Sprite otherSystem;

    public Slider politicSystemSlider;   
    public Slider politicSystemTargetSlider;

    public Slider firstDivider;
    public Slider secondDivider;

    public Image[] politicSystems;

    public override void UpdateMe() {

        if (CurrentPlayer == null) {
            return;
        }

        PoliticSystem playerSystem = CurrentPlayer.PoliticSystem;
        Label.text = playerSystem.interialName;

        int currentValue = CurrentPlayer.PoliticSystemValue.ParameterValue;
        int targetValue = CurrentPlayer.PoliticSystemValue.TargetValue;
        if (systemValue != null) {
            systemValue.text = currentValue.ToString();
        }

        if (systemValueTarget != null) {
            systemValueTarget.text = targetValue.ToString();
        }

        // Unity's object-to-bool conversion makes this false both for a null image and for a
        // destroyed one.
        if (currentSystemIcon) {
            currentSystemIcon.sprite = playerSystem.icon;
        }

        // Once this slider is assigned, the target slider and both dividers must also be assigned,
        // because they are used without checks.
        if (politicSystemSlider != null) {
            VotingRules rules = GlobalManager.Instance.voting;
            politicSystemSlider.value = PlayerInfo.GetPoliticSystemValue(checkForHumanPlayer);
            politicSystemTargetSlider.value = PlayerInfo.GetPoliticSystemTargetValue(checkForHumanPlayer);

            // Each divider sits just below a system's minimum level: a minimum of 34 with a
            // maximum value of 100 places it at 0.33. Reading indices 1 and 2 requires the voting
            // rules to list at least three systems.
            float slp2SliderPos = (rules.politicSystems[1].minPolSystemLevel - 1) / (float)GlobalPlayer.MAX_SYSTEM_VALUE;
            firstDivider.value = slp2SliderPos;

            float slp3SliderPos = (rules.politicSystems[2].minPolSystemLevel - 1) / (float)GlobalPlayer.MAX_SYSTEM_VALUE;
            secondDivider.value = slp3SliderPos;
        }
    }

    public void ShowSystemDemocracy() {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(PoliticSystem.Type.Democracy);
    }

    public void ShowSystemAuthority() {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(PoliticSystem.Type.Autoritarism);
    }

    public void ShowSystemTotalitarism() {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(PoliticSystem.Type.Totalitarim);
    }
}
