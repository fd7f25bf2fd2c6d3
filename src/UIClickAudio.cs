/*
 * Plays a set clip through the shared AudioController whenever a Button, Toggle or Slider on the
 * same GameObject is used. AddClip sets that clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClickAudio : MonoBehaviour
{
    private AudioClip _clip;

    private void Awake()
    {
        if(GetComponent<Button>() != null)
        {
            GetComponent<Button>().onClick.AddListener(Click);
        }

        if (GetComponent<Toggle>() != null)
        {
            GetComponent<Toggle>().onValueChanged.AddListener(Click);
        }

        if(GetComponent<Slider>() != null)
        {
            GetComponent<Slider>().onValueChanged.AddListener(Click);
        }
    }

    public void AddClip(AudioClip clip)
    {
        _clip = clip;
    }

    private void Click()
    {
        CrossSceneSingelton<AudioController>.Instance.PlaySound(_clip);
    }

    /// <summary>
    /// The Toggle and Slider overloads exist only to match their onValueChanged signatures, and the
    /// value is ignored. As a result, a dragged Slider plays the clip on each value change.
    /// </summary>
    private void Click(bool state)
    {
        CrossSceneSingelton<AudioController>.Instance.PlaySound(_clip);
    }

    private void Click(float value)
    {
        CrossSceneSingelton<AudioController>.Instance.PlaySound(_clip);
    }
}
