/*
 * Swaps the Text font on the same object between an English and a Russian font whenever the
 * Localization singleton reports a language change. It subscribes while enabled and unsubscribes
 * when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontLocalizationUpdate : MonoBehaviour
{
    [SerializeField]
    private Font _fontEn;
    [SerializeField]
    private Font _fontRu;

    private Text _thisText;

    private void Awake()
    {
        _thisText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        Localization.Instance.OnChangeLocalization += LocalizationUpdate;
        // Applies the current language at once, because the event fires only on later changes.
        LocalizationUpdate();
    }

    private void LocalizationUpdate()
    {
        _thisText.font = Localization.Instance.English ? _fontEn : _fontRu;
    }

    private void OnDisable()
    {
        // The null check covers teardown, when the Localization instance may already be gone.
        if (Localization.Instance != null)
            Localization.Instance.OnChangeLocalization -= LocalizationUpdate;
    }
}
