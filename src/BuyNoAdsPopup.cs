/*
 * Shows a localized prompt telling the player to finish the game on a difficulty tied to the given
 * quality or buy ad removal. Yes opens the no-ads popup, and both buttons then hide this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyNoAdsPopup : MonoBehaviour {

    [SerializeField] private Text _text;

    [SerializeField] private Button _yesBtn;
    [SerializeField] private Button _noBtn;

    [SerializeField] private NoAdsPopup _noAdsPopup;

    private void Awake()
    {
        _yesBtn.onClick.AddListener(YesClick);
        _noBtn.onClick.AddListener(NoClick);
    }

    public void YesClick()
    {
        _noAdsPopup.Shown();
        Hide();
    }

    public void NoClick()
    {
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Shown(GameQuality quality)
    {
        // Maps the quality to a difficulty word: Hard gives normal, Insane gives hard, and any
        // other value gives any, each in English or Russian depending on
        // Localization.Instance.English.
        var difficulty = quality == GameQuality.Hard ? Localization.Instance.English ? "normal" : "нормальной" : quality == GameQuality.Insane ? Localization.Instance.English ? "hard" : "жуткой" : Localization.Instance.English ? "any" : "любой" ;
        _text.text = Localization.Instance.English ? "Complete the game on " + difficulty + " difficulty or purchase No Add." : "Пройди игру на " + difficulty + " сложности или отключи рекламу.";
        gameObject.SetActive(true);
    }
}
