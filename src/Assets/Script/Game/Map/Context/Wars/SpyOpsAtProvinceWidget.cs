/*
 * Shows one running program on a province: its icon and a bar filled with one minus the process
 * stage, so a stage of 0.25 fills 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpyOpsAtProvinceWidget : MonoBehaviour
{
    [SerializeField]
    private Image spyOpsIcon;
    [SerializeField]
    private Slider operationProgress;

    [SerializeField]
    private SimpleSprite programIconMesh;
    [SerializeField]
    private SimpleSprite sliderMesh;

    public void UpdateSpy(ProgramInProcess process)
    {
        programIconMesh.SetSprite(process.CurrentProgram.IconSprite);

        sliderMesh.Fillout = 1f - process.GetProceessStage();
    }
}
