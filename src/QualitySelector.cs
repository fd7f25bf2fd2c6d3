/*
 * Keeps a group of QualityBtn objects in sync with ComplexityController.Complexity, making the
 * matching one active and the others inactive. It listens to the buttons only while enabled and
 * refreshes states on each enable. After a button changes the quality, it re-syncs all buttons and
 * then raises a parameterless OnChangeQuality.
 */
using System;
using UnityEngine;

public class QualitySelector : MonoBehaviour
{
    public event Action OnChangeQuality;

    [SerializeField] private QualityBtn[] _btns = null;
    private void OnEnable()
    {
        foreach (QualityBtn btn in _btns)
        {
            btn.OnChangeQuality += OnChangeGameQuality;
        }

        UpdateStates();
    }

    private void OnDisable()
    {
        foreach (QualityBtn btn in _btns)
        {
            btn.OnChangeQuality -= OnChangeGameQuality;
        }
    }

    private void UpdateStates()
    {
        GameQuality gameQuality = ComplexityController.Complexity;

        foreach(QualityBtn btn in _btns)
        {
            if(btn.Quality == gameQuality)
            {
                btn.Activate();
            }
            else
            {
                btn.Deactivate();
            }
        }
    }

    private void OnChangeGameQuality(GameQuality gameQuality)
    {
        // States are refreshed before listeners are notified, so they see the buttons already
        // matching the new quality.
        UpdateStates();
        if (OnChangeQuality != null)
        {
            OnChangeQuality.Invoke();
        }
    }
}
