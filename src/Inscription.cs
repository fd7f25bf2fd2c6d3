/*
 * Keeps this object's SpriteRenderer showing the sprite from a LocalizatedSprite. The sprite is
 * set at Start and again whenever the Localization singleton raises OnChangeLocalization. The
 * handler is removed on destroy.
 */
using UnityEngine;

public class Inscription : MonoBehaviour
{
    [SerializeField]
    private LocalizatedSprite _localizatedSprite;

    private SpriteRenderer _sprite;

    private void Awake()
    {
        // Cached in Awake so the renderer is ready before Start's first LocalizationUpdate.
        _sprite = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        CrossSceneSingelton<Localization>.Instance.OnChangeLocalization += LocalizationUpdate;
        LocalizationUpdate();
    }

    private void LocalizationUpdate()
    {
        _sprite.sprite = _localizatedSprite.Sprite;
    }
    private void OnDestroy()
    {
        // Instance returns null once the application is quitting, which guards this during
        // shutdown.
        if(CrossSceneSingelton<Localization>.Instance != null)
            CrossSceneSingelton<Localization>.Instance.OnChangeLocalization -= LocalizationUpdate;
    }
}
