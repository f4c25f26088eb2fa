using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The status effects that a unit bears, each for its duration. The current player's show on the HUD.
/// </summary>
public class StatusEffectManager : MonoBehaviour
{
    private readonly List<StatusEffect> _effects = new List<StatusEffect>();

    public bool HasAnyEffect => _effects.Count > 0;

    public void AddStatusEffect(StatusEffect effect)
    {
        StartCoroutine(Bear(effect));

        if (PlayerManager.Instance.CurrentPlayer == gameObject)
        {
            FindAnyObjectByType<PlayerUI>().AddStatusEffectToList(effect);
        }
    }

    private IEnumerator Bear(StatusEffect effect)
    {
        _effects.Add(effect);
        yield return new WaitForSeconds(effect.Duration);
        _effects.Remove(effect);
    }
}
