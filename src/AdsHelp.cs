/*
 * Activates its own object on Show only until Use has stored the UseReward key in PlayerPrefs,
 * which stays set for later runs.
 */
using UnityEngine;

public class AdsHelp : MonoBehaviour
{
    public void Show()
    {
        if (!PlayerPrefs.HasKey("UseReward"))
        {
            gameObject.SetActive(true);
        }
    }

    public void Use()
    {
        PlayerPrefs.SetString("UseReward", string.Empty);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
