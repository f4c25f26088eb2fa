/*
 * Fades whichever obstacle blocks the line from this object to the player, and restores it when
 * the line clears or a different obstacle blocks it. Each frame, a raycast limited to the player
 * distance and the obstacle layer mask picks the renderer to fade. _lastObstacleRenderer remembers
 * that renderer so it can be reset to full alpha. The player target is replaced whenever
 * PlayerManager reports a new player.
 */
using UnityEngine;

public class ObstaclesTransparency : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private Transform playerPosition;

    [Header("Settings")]
    [SerializeField, Range(0f, 1f)] private float obstaclesTransparency;
    [SerializeField] private LayerMask whatIsObstacle;

    private Renderer _lastObstacleRenderer;

    /// <summary>
    /// Subscribes only if PlayerManager.Instance already exists when this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        if (PlayerManager.Instance != null)
            PlayerManager.Instance.OnPlayerChanged += SetNewPlayer;
    }

    private void OnDisable()
    {
        if (PlayerManager.Instance != null)
            PlayerManager.Instance.OnPlayerChanged -= SetNewPlayer;
    }

    private void Update()
    {
        ObstaclesRay();
    }

    private void ObstaclesRay()
    {
        Vector3 direction = playerPosition.position - transform.position;

        float distance = direction.magnitude;

        if(Physics.Raycast(transform.position, direction, out RaycastHit hit, distance, whatIsObstacle))
        {
            Renderer renderer = hit.transform.gameObject.GetComponent<Renderer>();

            if(_lastObstacleRenderer != null && renderer != _lastObstacleRenderer)
            {
                AdjustMaterialTransparency(_lastObstacleRenderer, 1f);
            }

            if (renderer != null)
            {
                _lastObstacleRenderer = renderer;
                AdjustMaterialTransparency(_lastObstacleRenderer, obstaclesTransparency);
            }

            Debug.Log($"Перед игроком препятствие!");
        }
        else
        {
            if(_lastObstacleRenderer != null)
                AdjustMaterialTransparency(_lastObstacleRenderer, 1f);
        }
    }

    private void AdjustMaterialTransparency(Renderer renderer, float transparencyToAdjust)
    {
        // renderer.materials returns this renderer's own material instances, so only this object
        // changes. Each material needs a _Base_Color property.
        if(renderer.materials != null)
        {
            foreach (var material in renderer.materials)
            {
                var color = material.GetColor("_Base_Color");

                color.a = transparencyToAdjust;

                material.SetColor("_Base_Color", color);
            }
        }
    }

    private void SetNewPlayer(GameObject player)
    {
        playerPosition = player.transform;
    }
}
