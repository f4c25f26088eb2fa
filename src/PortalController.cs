/*
 * Hides the portal at Start, then shows it on any frame its condition is met. For FreeCapybara,
 * that means the RitualManager reference reads as null, which a destroyed object also does. For
 * KillUnit, it means unitToKill reports IsDead. Nothing here hides the portal again.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
    [SerializeField] private GameObject portal;
    [SerializeField] private Damagable unitToKill;
    [SerializeField] private RitualManager rm;
    [SerializeField] private ConditionToOpenPortal myCondition;

    public enum ConditionToOpenPortal
    {
        FreeCapybara,
        KillUnit
    }

    private void Start()
    {
        portal.SetActive(false);
    }

    private void Update()
    {
        switch (myCondition)
        {
            case ConditionToOpenPortal.FreeCapybara:
                if (rm == null)
                {
                    portal.SetActive(true);
                    break;
                }
                break;

            case ConditionToOpenPortal.KillUnit:
                // unitToKill must be assigned when the condition is KillUnit.
                if (unitToKill.IsDead)
                {
                    portal.SetActive(true);
                }
                break;

            default:
                break;
        }
    }
}
