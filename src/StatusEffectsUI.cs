using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A status effect's icon on the HUD, removed when the effect ends.
/// </summary>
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
