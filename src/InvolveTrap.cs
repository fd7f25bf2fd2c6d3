using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Ловушка
/// </summary>
public class InvolveTrap : InvolveComponent
{
    /// <summary>
    /// Триггер для аниматора
    /// </summary>
    [SerializeField] private string _animationTrigger = "Close";

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Взаимодействие
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        // Runs without checking permission, so a required item never guards a trap.
        MonoHelper.PlayAnimation(_animationTrigger);
        MonoHelper.PlayAudio(null);

        MonoHelper.ColliderEnable(false);

        if (callback != null)
        {
            callback();
        }

        OnInvoledEvent();
    }
}
