/*
 * Copies PlayerMovement's grounded flag and state into the Animator's grounded, walking and
 * dashing bools every frame. Frames are skipped while either reference is missing.
 */
using UnityEngine;

public class PlayerAnimations : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private Animator playerAnim;
    private PlayerMovement _playerMovement;

    private void Start()
    {
        // PlayerMovement must sit on this same object, since GetComponent does not search parents
        // or children.
        _playerMovement = GetComponent<PlayerMovement>();
    }

    private void Update()
    {
        if (playerAnim == null || _playerMovement == null) return;

        AssignAnimations();
    }

    private void AssignAnimations()
    {
        playerAnim.SetBool("grounded", _playerMovement.IsGrounded);
        playerAnim.SetBool("walking", _playerMovement.MyState == PlayerMovement.MovementState.Walk && _playerMovement.MyState != PlayerMovement.MovementState.IsInKnockback);
        playerAnim.SetBool("dashing",_playerMovement.MyState == PlayerMovement.MovementState.Dash);
    }
}
