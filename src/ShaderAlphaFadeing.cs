/*
 * Fades the alpha of a named shader color property on this object's renderer, or on all child
 * renderers when it has none. FadeIn and FadeOut step alpha each frame and finish exactly on the
 * target value, and SetAlpha writes that value to every collected renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShaderAlphaFadeing : MonoBehaviour
{
    [SerializeField] private string propertyName = string.Empty;
    private int currentIndex;
    private int nextIndex;
    /// <summary>
    /// Filled in Start, so a SetAlpha call made before then changes no renderer.
    /// </summary>
    private List<Renderer> renderers = new List<Renderer>();

    private void Start() 
    {
        if(GetComponent<Renderer>() == null)
        {
            foreach (var renderer in transform.GetComponentsInChildren<Renderer>())
            {
                renderers.Add(renderer);
            }
        }
        else
        {
            renderers.Add(GetComponent<Renderer>());
        }
        SetAlpha(0f);
    }

    public IEnumerator FadeIn(float time = 1f, float startAplpha = 0f, float targetAplpha = 1f)
    {
        SetAlpha(startAplpha);
        var alpha = startAplpha;
        while (alpha< targetAplpha)
        {
            // time is a rate, not a duration: alpha rises by time per second, so a fade from 0 to
            // 0.6 with time 1 takes about 0.6 seconds, and time 2 halves that.
            alpha += Time.deltaTime * time;
            SetAlpha(alpha);
            yield return null;
        }
        // The final set removes the overshoot of the last step.
        SetAlpha(targetAplpha);
    }

    public IEnumerator FadeOut(float time = 1f, float startAplpha = 1f, float targetAplpha = 0f)
    {
        SetAlpha(startAplpha);
        var alpha = startAplpha;
        while (alpha > targetAplpha)
        {
            // The same rate rule applies downward: from 0.6 to 0 at time 1 takes about 0.6
            // seconds.
            alpha -= Time.deltaTime * time;
            SetAlpha(alpha);
            yield return null;
        }
        SetAlpha(targetAplpha);
    }

    public void SetAlpha(float value)
    {
        foreach (var target in renderers)
        {
            // Writing sharedMaterial changes the material shared by every renderer that uses it,
            // so objects sharing a material fade together; only the alpha changes, as r, g and b
            // are read back.
            target.sharedMaterial.SetColor(propertyName,
 new Color(target.sharedMaterial.GetColor(propertyName).r,
 target.sharedMaterial.GetColor(propertyName).g,
 target.sharedMaterial.GetColor(propertyName).b, value));
        }
    }
}
