/*
 * Pulses the alpha of a material color property on renderers by looping through floatValues. Start
 * gathers this object's renderer, or all child renderers if it has none. Update advances a timer,
 * steps to the next pair of values every time seconds and lerps between them, keeping the color's
 * RGB. Disable stops Update and zeroes the alpha, and Enable resumes from the stored index and
 * timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderAnimationAlpha : MonoBehaviour
{
    [SerializeField] private string propertyName = "_OutlineColor";
    [SerializeField] private float[] floatValues = new float[] { 0f, 0.85f };
    [SerializeField] float time = 0.8f;
    List<Renderer> renderers = new List<Renderer>();
    int currentIndex;
    int nextIndex;
    float timer = 0f;
    [SerializeField]
    bool disable;

    public void Disable()
    {
        disable = true;
        foreach (Renderer r in renderers)
        {
            // Clears only the alpha, as Update writes it.
            r.sharedMaterial.SetColor(propertyName, new Color(r.sharedMaterial.GetColor(propertyName).r, r.sharedMaterial.GetColor(propertyName).g, r.sharedMaterial.GetColor(propertyName).b, 0f));
        }
    }
    public void Enable()
    {
        disable = false;
    }

    void Start()
    {
        if (floatValues == null || floatValues.Length < 2)
        {
            Debug.Log("Need to setup floatValues array in inspector");
        }
        // The modulo wraps the pair, so the last value blends back to the first.
        nextIndex = (currentIndex + 1) % floatValues.Length;
        if (GetComponent<Renderer>() == null)
        {
            foreach (Renderer r in transform.GetComponentsInChildren<Renderer>())
            {
                renderers.Add(r);
            }
        }
        else
        {
            renderers.Add(this.GetComponent<Renderer>());
        }
    }

    void Update()
    {
        if (disable)
            return;
        timer += Time.deltaTime;
        if (timer > time)
        {
            currentIndex = (currentIndex + 1) % floatValues.Length;
            nextIndex = (currentIndex + 1) % floatValues.Length;
            timer = 0f;
        }
        // With the defaults {0, 0.85} and time 0.8, timer 0.4 on index 0 gives 0.425. After the
        // step, index 1 fades from 0.85 back to 0.
        float val = Mathf.Lerp(floatValues[currentIndex], floatValues[nextIndex], timer / time);
        foreach (Renderer r in renderers)
        {
            // Writes to sharedMaterial, so every renderer that uses this material changes as well.
            r.sharedMaterial.SetColor(propertyName, new Color( r.sharedMaterial.GetColor(propertyName).r, r.sharedMaterial.GetColor(propertyName).g,r.sharedMaterial.GetColor(propertyName).b, val));
        }
    }
}
