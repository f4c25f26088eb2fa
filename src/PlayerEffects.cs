/*
 * Plays the start and trail dash particles when StartDash is called. Each frame it stops the trail
 * once PlayerMovement leaves the Dash state.
 */
using UnityEngine;

public class PlayerEffects : UnitEffects
{
    [Header("Particles")]
    [SerializeField] private ParticleSystem startDashParticles;
    [SerializeField] private ParticleSystem dashTrailParticles;

    private PlayerMovement _playerMovement;
    private StatusEffectManager _statusEffectManager;

    private void Start()
    {
        OnStart();
        // Looked up in parents. While none is found, the trail is never stopped here.
        _playerMovement = GetComponentInParent<PlayerMovement>();
    }

    private void Update()
    {
        OnUpdate();

        if (_playerMovement == null) return;

        if(_playerMovement.MyState != PlayerMovement.MovementState.Dash && dashTrailParticles.isPlaying)
        {
            dashTrailParticles.Stop();
        }
    }

    public void StartDash()
    {
        startDashParticles.Play();
        dashTrailParticles.Play();
    }
}
