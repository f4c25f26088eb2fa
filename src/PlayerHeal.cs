/*
 * While enabled, passes -healPerSecond to the PlayerDamagable's TakeDamage every tickTimer seconds
 * (values of 5 and 1 give -5 each second). The wait uses scaled time, so ticks stop while
 * timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class PlayerHeal : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private int healPerSecond;
    [SerializeField] private float tickTimer;
    [SerializeField] private PlayerDamagable playerDamagable;

    private void OnEnable()
    {
        StartCoroutine(Heal());
    }

    private IEnumerator Heal()
    {
        while (true)
        {
            yield return new WaitForSeconds(tickTimer);
            playerDamagable.TakeDamage(-healPerSecond);
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
