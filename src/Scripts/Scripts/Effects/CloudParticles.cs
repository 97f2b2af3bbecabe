/*
 * Shows or hides cloud particle renderers as a scene singleton. SetParticleDetailLevelState stores
 * the user's setting and applies it. While that setting is on, Update hides the clouds once the
 * camera's ScrollGuiOnModFixNormal reaches turnOffDistance and shows them again below it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudParticles : MonoBehaviour
{
    private ParticleSystem[] particlesSystems;
    private static CloudParticles instance;
    private CameraController cameraController;
    private bool particleVisible;
    private bool particleVisibleState;
    private List<ParticleSystemRenderer> particlesRenderer = new List<ParticleSystemRenderer>();
    [SerializeField]
    [Range(0, 1)]
    private float turnOffDistance = 1;

    public static CloudParticles Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
        // The true argument includes inactive children, so clouds under disabled objects are
        // toggled as well.
        particlesSystems = GetComponentsInChildren<ParticleSystem>(true);

        for (int i = 0; i < particlesSystems.Length; ++i)
        {
            ParticleSystemRenderer renderer = particlesSystems[i].GetComponent<ParticleSystemRenderer>();
            if (renderer != null)
            {
                particlesRenderer.Add(renderer);
            }
        }
    }

    private void Update()
    {
        if (cameraController == null)
        {
            cameraController = GlobalManager.Instance.camSelector;
        }
        if (particleVisibleState && cameraController != null)
        {
            bool show = cameraController.ScrollGuiOnModFixNormal < turnOffDistance;
            // Applies only when the target differs from particleVisible, so renderers are not
            // rewritten every frame.
            if (show != particleVisible)
            {
                SetParticleDetailLevel(show ? 1 : 0);
            }
        }
    }

    public void SetParticleDetailLevelState(int newValue)
    {
        // Any value above zero counts as on.
        particleVisibleState = newValue > 0;
        SetParticleDetailLevel(newValue);
    }

    private void SetParticleDetailLevel(float newValue)
    {
        bool show = newValue > 0;
        particleVisible = show;
        for (int i = 0; i < particlesRenderer.Count; ++i)
        {
            particlesRenderer[i].enabled = show;
        }
    }
}
