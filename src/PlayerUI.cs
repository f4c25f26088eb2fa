/*
 * Every frame, mirrors the current player's sprite, ability cooldown and souls count into HUD
 * elements, and adds a status-effect entry when asked. Player references come from PlayerManager's
 * OnPlayerChanged event, or are fetched from CurrentPlayer whenever one is missing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{
    [Header("CurrentChoosenCapybaraUI")]
    [SerializeField] private SpriteRenderer playerSpriteRenderer;
    [SerializeField] private Image currentChoosenCapybaraIcon;

    [Header("AbilityHolder")]
    [SerializeField] private GameObject abilityOnCooldown;
    [SerializeField] private PlayerAbilityUsing playerAbilityHolder;
    [SerializeField] private Image cooldownImage;
    [SerializeField] private TMP_Text cooldownText;
    [SerializeField] private TMP_Text abilityButtonUseText;
    [SerializeField] private Image abilityImage;

    [Header("StatusEffectsHolder")]
    [SerializeField] private RectTransform statusEffectsParent;
    [SerializeField] private GameObject statusEffectPrefab;

    [Header("CurrentSoulsAmountHolder")]
    [SerializeField] private SoulsCounter soulsCounter;
    [SerializeField] private TMP_Text soulsAmountText;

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

    void Update()
    {
        // Covers a missed subscription, for example when PlayerManager.Instance was null during
        // OnEnable.
        if(playerSpriteRenderer == null || playerAbilityHolder == null)
        {
            SetNewPlayer(PlayerManager.Instance.CurrentPlayer);
        }

        currentChoosenCapybaraIcon.sprite = playerSpriteRenderer.sprite;

        abilityOnCooldown.SetActive(!playerAbilityHolder.CanUseAbility);
        // Fill is timer over cooldown, so 3 of 6 gives 0.5. The int cast truncates, so 2.7 shows
        // "2".
        cooldownImage.fillAmount = playerAbilityHolder.AbilityTimer / playerAbilityHolder.myAbility.AbilityCooldown;
        cooldownText.text = $"{(int)playerAbilityHolder.AbilityTimer}";
        abilityButtonUseText.gameObject.SetActive(playerAbilityHolder.CanUseAbility);

        // A null ability sprite keeps whatever image was shown before.
        if (playerAbilityHolder.myAbility.AbilitySprite != null)
        {
            abilityImage.sprite = playerAbilityHolder.myAbility.AbilitySprite;
        }

        soulsAmountText.text = $"{soulsCounter.Souls}";
    }

    public void AddStatusEffectToList(StatusEffect effect)
    {

        var go = Instantiate(statusEffectPrefab, statusEffectsParent);

        go.transform.parent = statusEffectsParent;

        // Activated explicitly, so the prefab may be stored inactive.
        go.SetActive(true);

        if(go.TryGetComponent<StatusEffectsUI>(out var statusEffectUI))
        {
            statusEffectUI.Initialize(effect);
        }
    }

    private void SetNewPlayer(GameObject player)
    {
        // GetComponentInChildren also checks the player object itself before its children.
        playerSpriteRenderer = player.GetComponentInChildren<SpriteRenderer>();
        playerAbilityHolder = player.GetComponent<PlayerAbilityUsing>();
    }
}
