/*
 * At startup, shows the minimum political-system level of the configured system type, read from
 * the voting rules.
 */
using UnityEngine;

public class UiPoliticSystemValue : UiBasicView {
    [SerializeField]
    private PoliticSystem.Type systemType;
    [SerializeField]
    private bool isLessThan;

    private void Start() {
        PoliticSystem system = GlobalManager.Instance.voting.GetPoliticSystem(systemType);
        Label.text = system.minPolSystemLevel.ToString();
    }
}
