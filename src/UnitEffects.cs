/*
 * Plays the status particles while the StatusEffectManager on the unit or a parent holds any
 * effect, and stops them when none remains; subclasses must call OnStart before OnUpdate.
 */
using UnityEngine;

public class UnitEffects : MonoBehaviour
{
    [Header("StatusEffects")]
    [SerializeField] private ParticleSystem statusEffectParticles;

    private StatusEffectManager _statusEffectManager;

    protected void OnStart()
    {
        _statusEffectManager = GetComponentInParent<StatusEffectManager>();
    }

    protected void OnUpdate()
    {
        bool hasEffects = _statusEffectManager.HasAnyEffect;

        if (hasEffects && !statusEffectParticles.isPlaying) statusEffectParticles.Play();
        else if (!hasEffects && statusEffectParticles.isPlaying) statusEffectParticles.Stop();
    }
}
