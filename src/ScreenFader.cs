/*
 * A screen-covering fade overlay. In enables the image and fades it in. Out fades it out, then
 * hides the image and runs the callback. Both use speed 0.5 on the FadeImage.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : SceneSingelton<ScreenFader>
{
    [SerializeField]
    private Image _thisImg;
    [SerializeField]
    private FadeImage _fadeImage;

    public void In(System.Action callback)
    {
        _thisImg.enabled = true;
        StartCoroutine(_fadeImage.FadeInCorutine(0.5f, callback));
    }

    public void Out(System.Action callback)
    {
        StartCoroutine(_fadeImage.FadeOutCorutine(0.5f, () => { _thisImg.enabled = false; callback(); }));
    }
}
