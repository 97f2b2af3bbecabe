/*
 * Keeps one scene-wide instance that spawns fire and nuke effects as its children, tracks them in
 * a list, and shows or hides all their particle renderers together. The particles and trees detail
 * levels come from PlayerPrefs. On first read they default to 0 on mobile and 1 elsewhere, and
 * that default is saved. A level above 0 turns the particles or the trees root on. A schematic
 * layout forces both off without changing the stored value. Awake applies both stored levels, and
 * effects spawned later take the current visibility.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns and removes the particle effects over provinces and keeps the particles and trees detail levels.
/// </summary>
public class ParticleManager : MonoBehaviour
{
    private const string PARTICLES_DETAILS_LEVEL = "PARTICLES_DETAILS_LEVEL";
    private const string TREES_DETAILS_LEVEL = "TREES_DETAILS_LEVEL";

    public enum EffectType
    {
        Fire,
        Nuke
    }

    [SerializeField]
    private ParticleOnProvince fireEffectPrefab;
    [SerializeField]
    private ParticleOnProvince nukeEffectPrefab;
    [SerializeField]
    private GameObject airplanesShipsEffectRoot;
    [SerializeField]
    private GameObject treesRoot;

    private static ParticleManager instance;
    private List<ParticleOnProvince> spawnedEffects = new List<ParticleOnProvince>();
    private bool particlesVisible = true;

    public static ParticleManager Instance { get { return instance; } }

    public GameObject AirplanesShipsEffectRoot { get { return airplanesShipsEffectRoot; } }

    private void Awake()
    {
        instance = this;
        // Passing false skips writing back the value just read. The static setters reach this
        // object only because instance was set on the line above.
        SetParticleDetailLevel(GetParticleDetailLevel(), false);
        SetTreesDetailLevel(GetTreesDetailLevel(), false);
    }

    private void OnDestroy()
    {
        // Clears the static reference only if it still points here, so a newer manager whose Awake
        // already ran keeps it.
        if (instance == this)
        {
            instance = null;
        }
    }

    public ParticleOnProvince SpawnEffect(EffectType type, Vector3 position)
    {
        // Any type other than Fire takes the nuke prefab. A missing prefab returns null, so
        // callers get no effect.
        ParticleOnProvince prefab = type == EffectType.Fire ? fireEffectPrefab : nukeEffectPrefab;
        if (prefab == null)
        {
            return null;
        }

        ParticleOnProvince effect = Instantiate(prefab, position, Quaternion.identity, transform);
        // A new effect starts hidden when particles are off, matching the ones already spawned.
        effect.SetVisible(particlesVisible);
        spawnedEffects.Add(effect);
        return effect;
    }

    public void RemoveEffect(ParticleOnProvince effect)
    {
        if (effect == null)
        {
            return;
        }

        // Remove does nothing for an effect not in the list, but the object is still destroyed.
        spawnedEffects.Remove(effect);
        Destroy(effect.gameObject);
    }

    private void SetParticlesVisible(bool visible)
    {
        particlesVisible = visible;
        // Walks backwards so RemoveAt does not skip entries. Effects destroyed elsewhere compare
        // equal to null in Unity and are pruned here.
        for (int i = spawnedEffects.Count - 1; i >= 0; --i)
        {
            if (spawnedEffects[i] == null)
            {
                spawnedEffects.RemoveAt(i);
            }
            else
            {
                spawnedEffects[i].SetVisible(visible);
            }
        }
    }

    public static int GetParticleDetailLevel()
    {
        return GetDetailLevel(PARTICLES_DETAILS_LEVEL);
    }

    public static void SetParticleDetailLevel(int newValue, bool save = true)
    {
        if (save)
        {
            // The requested level is stored before the schematic override, so PlayerPrefs keeps
            // the player's choice, not the forced 0.
            PlayerPrefs.SetInt(PARTICLES_DETAILS_LEVEL, newValue);
        }

        if (IsSchematicLayout())
        {
            // In the schematic layout any level hides the effects; for example, level 2 still
            // gives visible false.
            newValue = 0;
        }

        if (Instance != null)
        {
            Instance.SetParticlesVisible(newValue > 0);
        }
    }

    public static int GetTreesDetailLevel()
    {
        return GetDetailLevel(TREES_DETAILS_LEVEL);
    }

    public static void SetTreesDetailLevel(int newValue, bool save = true)
    {
        if (save)
        {
            PlayerPrefs.SetInt(TREES_DETAILS_LEVEL, newValue);
        }

        if (IsSchematicLayout())
        {
            newValue = 0;
        }

        // With no instance or no trees root, only the stored level changes.
        if (Instance != null && Instance.treesRoot != null)
        {
            Instance.treesRoot.SetActive(newValue > 0);
        }
    }

    private static int GetDetailLevel(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        // Written back so later reads take the HasKey branch and return the same default.
        int defaultLevel = GlobalManager.IsRunningOnMobileStatic() ? 0 : 1;
        PlayerPrefs.SetInt(key, defaultLevel);
        return defaultLevel;
    }

    private static bool IsSchematicLayout()
    {
        return GameLayout.Instance != null && GameLayout.Instance.SchematicLayoutSet;
    }
}
