using UnityEngine;

public class WaterWaveAnimation : MonoBehaviour
{
	/// <summary>
	/// Speed of the pulsing line animation on the water border.
	/// </summary>
	[SerializeField]
	private float waveAnimationSpeed;

    [SerializeField]
    private string shaderTimePropertyName = "_AnimationTime";
    private int shaderTimePropertyId;

	private float waveAnimationOffset = 0f;


	#region MonoBehaviour

    protected virtual void Start()
	{
        shaderTimePropertyId = Shader.PropertyToID(shaderTimePropertyName);
    }

	/// <summary>
	/// Change the offset over time.
	/// </summary>
	protected virtual void Update()
	{
        waveAnimationOffset += waveAnimationSpeed * Time.deltaTime;
        Shader.SetGlobalFloat(shaderTimePropertyId, waveAnimationOffset);
    }
	#endregion
}
