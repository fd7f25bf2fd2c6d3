/*
 * Animates a float shader property on renderers by cycling through floatValues. Start gathers this
 * object's own renderer, or all child renderers if it has none. Update advances a timer, moves to
 * the next pair of values every time seconds and lerps between them. Disable halts Update and sets
 * the property to 0, and Enable resumes where it stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderAnimationValue : MonoBehaviour
{
    [SerializeField] private string propertyName;
    [SerializeField] private float[] floatValues;
    [SerializeField] float time =1;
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
            r.sharedMaterial.SetFloat(propertyName, 0f);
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
        // Once the timer passes time, the pair shifts by one and wraps, so values {a, b, c} play a
        // to b, then b to c, then c back to a.
        if (timer > time)
        {
            currentIndex = (currentIndex + 1) % floatValues.Length;
            nextIndex = (currentIndex + 1) % floatValues.Length;
            timer = 0f;
        }
        float val = Mathf.Lerp(floatValues[currentIndex], floatValues[nextIndex], timer / time);
        foreach (Renderer r in renderers)
        {
            r.sharedMaterial.SetFloat(propertyName, val);
        }
    }
}
