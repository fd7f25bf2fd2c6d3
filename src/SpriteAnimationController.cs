using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flips the Image on this object through the frames of its animations, one after another, again and again
/// while the object is active.
/// </summary>
public class SpriteAnimationController : MonoBehaviour
{
    [System.Serializable]
    public class SpriteAnimation
    {
        public List<Sprite> Frames = new List<Sprite>();
    }

    public List<SpriteAnimation> Animations = new List<SpriteAnimation>();

    /// <summary>
    /// Starts playing each time the object is enabled.
    /// </summary>
    public bool PlayOnAwake = true;

    [SerializeField] private float _frameTime = 0.1f;

    private Image _image;

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        if (PlayOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        StopAllCoroutines();
        StartCoroutine(PlayCorutine());
    }

    /// <summary>
    /// Real time, so the frames also change while the game is paused.
    /// </summary>
    private IEnumerator PlayCorutine()
    {
        while (true)
        {
            var shown = false;
            foreach (var animation in Animations)
            {
                foreach (var frame in animation.Frames)
                {
                    _image.sprite = frame;
                    shown = true;
                    yield return new WaitForSecondsRealtime(_frameTime);
                }
            }

            if (!shown)
            {
                yield break;
            }
        }
    }
}
