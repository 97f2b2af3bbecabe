using UnityEngine;

/// <summary>
/// A particle effect spawned by the ParticleManager over a province (war fire, nuclear explosion).
/// </summary>
public class ParticleOnProvince : MonoBehaviour
{
    public void SetVisible(bool visible)
    {
        ParticleSystemRenderer[] renderers = GetComponentsInChildren<ParticleSystemRenderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = visible;
        }
    }
}
