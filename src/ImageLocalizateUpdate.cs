/*
 * Each time the object becomes enabled, sets the attached Image's sprite from its
 * LocalizatedSprite, using the Image cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizateUpdate : MonoBehaviour
{
    private Image _thisImage;

    [SerializeField] private LocalizatedSprite _localizatedSprite;

    private void Awake()
    {
        _thisImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        _thisImage.sprite = _localizatedSprite.Sprite;
    }
}
