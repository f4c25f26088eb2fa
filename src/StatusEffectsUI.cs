/*
 * HUD icon of one status effect: it shows the effect's sprite, then destroys itself after the
 * effect's duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusEffectsUI : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private Image iconImage;

    public void Initialize(StatusEffect effect)
    {
        iconImage.sprite = effect.Icon;
        Destroy(gameObject, effect.Duration);
    }
}
