/*
 * One difficulty button in the quality selector. When clicked while in its inactive state, it sets
 * the global ComplexityController.Complexity to its own quality, but only if that quality is
 * unlocked, and then raises OnChangeQuality for the selector.
 */
using System;
using UnityEngine;

public class QualityBtn : MonoBehaviour
{
    public event Action<GameQuality> OnChangeQuality;

    [SerializeField] private GameQuality _quality = GameQuality.Normal;

    [SerializeField] private StateButton _stateButton = null;

    public GameQuality Quality
    {
        get { return _quality; }
    }

    /// <summary>
    /// Normal is always unlocked, Hard and Insane follow the ComplexityController flags, and any
    /// other value counts as locked.
    /// </summary>
    private bool _unlockedQuality
    {
        get
        {
            if (_quality == GameQuality.Normal)
            {
                return true;
            }

            if (_quality == GameQuality.Hard)
            {
                return ComplexityController.HardUnlocked;
            }

            if (_quality == GameQuality.Insane)
            {
                return ComplexityController.InsaneUnlocked;
            }

            return false;
        }
    }

    private void Awake()
    {
        // Only clicks on the button's inactive state select a quality; a click on the already
        // active button does nothing here.
        _stateButton.OnUnactiveButtonClick += ChangeQuality;
    }

    private void ChangeQuality()
    {
        if(_unlockedQuality == true)
            ChangeGameQuality(_quality);
    }

    /// <summary>
    /// A locked quality never becomes active, even if it is the current complexity.
    /// </summary>
    public void Activate()
    {
        if (_unlockedQuality == true)
        {
            _stateButton.ChangeStateToActive();
        }
    }

    public void Deactivate()
    {
        _stateButton.ChangeStateToUnactive();
    }

    public void ChangeGameQuality(GameQuality gameQuality)
    {
        ComplexityController.Complexity = gameQuality;
        if (OnChangeQuality != null)
        {
            OnChangeQuality.Invoke(gameQuality);
        }
    }
}
