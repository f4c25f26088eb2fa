/*
 * Asset describing a status effect: its HUD icon and its duration in seconds.
 */
using UnityEngine;

public class StatusEffect : ScriptableObject
{
    [Header("StatusEffect")]
    [SerializeField] private Sprite icon;
    [SerializeField] private float duration = 3f;

    public Sprite Icon => icon;
    public float Duration => duration;
}
