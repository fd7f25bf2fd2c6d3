/*
 * Keeps a Text component on the same GameObject showing its LocalizatedText in the current
 * language. It refreshes once on enable and again on every OnChangeLocalization while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizationUpdate : MonoBehaviour
{
    private Text _thisText;
    [SerializeField] private LocalizatedText _text;

    private void Awake()
    {
        _thisText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        LocalizationUpdate();
        CrossSceneSingelton<Localization>.Instance.OnChangeLocalization += LocalizationUpdate;
    }

    private void OnDisable()
    {
        // The instance may already be gone when this component is disabled, and in that case
        // unsubscribing is skipped.
        if (CrossSceneSingelton<Localization>.Instance != null)
        {
            CrossSceneSingelton<Localization>.Instance.OnChangeLocalization -= LocalizationUpdate;
        }
    }

    private void LocalizationUpdate()
    {
        _thisText.text = _text.ToString();
    }
}
