/*
 * Tuning speeds of a unit, set in the inspector and read through properties: walking, dash and
 * attack dash.
 */
using UnityEngine;

public class UnitStats : MonoBehaviour
{
    [Header("Speeds")]
    [SerializeField] private float speed = 7f;
    [SerializeField] private float dashSpeed = 20f;
    [SerializeField] private float attackDashSpeed = 10f;

    public float Speed => speed;
    public float DashSpeed => dashSpeed;
    public float AttackDashSpeed => attackDashSpeed;
}
