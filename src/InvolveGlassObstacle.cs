/*
 * Breaks a window obstacle once interaction is permitted: it shatters the assigned window,
 * optionally makes noise and runs the caller's callback at once. It then disables the collider and
 * removes the whole object two seconds later.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Преграды в виде окон-стекол
/// </summary>
public class InvolveGlassObstacle : InvolveComponent
{
    /// <summary>
    /// Окно
    /// </summary>
    [SerializeField] private BreakableWindow _window;
    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        Init();
        MonoHelper.Init(this.gameObject);

    }
    /// <summary>
    /// Взаимодействие - разбить окно
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        // Awake calls Init with no required item, so permission is granted from the start.
        if (_haveInvolvePermission)
        {
            _window.breakWindow();

            if (makeNoize)
            {
                MonoHelper.MakeNoize();
            }

            if (callback != null)
            {
                callback();
            }

            // The collider goes off before the two-second wait, so the window is not hit again
            // before it is destroyed.
            MonoHelper.ColliderEnable(false);

            StartCoroutine(MonoHelper.Delay(() =>
            {
                Destroy(this.gameObject);
            }, 2));

            OnInvoledEvent();
        }
    }

}
