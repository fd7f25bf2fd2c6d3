/*
 * Drives the hand, lamp and camera animators. Activating the lamp shows the hand and lamp at once.
 * DeactivateLamp lowers the hand and hides it and the lamp only after 0.6 seconds, keeping that
 * coroutine so a later call can cancel it. PickUp shows the right hand, plays its trigger, then
 * hides it after one second and runs the caller's callback. Listeners learn of lamp changes
 * through OnLampStateChanged.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Класс, кторый отвечает за анимацию
/// </summary>
public class PlayerAnimations : MonoBehaviour
{
    /// <summary>
    /// Фонарик
    /// </summary>
    [SerializeField] private GameObject _lamp;

    /// <summary>
    /// Левая рука
    /// </summary>
    [SerializeField] private Animator _leftHand;

    /// <summary>
    /// Правая рука
    /// </summary>
    [SerializeField] private Animator _rightHand;

    /// <summary>
    /// Аниматор камеры
    /// </summary>
    [SerializeField] private Animator _cameraAnimator;

    /// <summary>
    /// Logical lamp state; it flips as soon as a switch is asked for, before the hide animation
    /// ends.
    /// </summary>
    private bool _lampActive;

    /// <summary>
    /// Pending hide of the lamp, kept so ActivateLamp or another DeactivateLamp can stop it.
    /// </summary>
    private IEnumerator _lampCorutine;

    private IEnumerator _pickUpCorutine;

    /// <summary>
    /// геттер для фонарика
    /// </summary>
    public GameObject Lamp
    {
        get
        {
            return _lamp;
        }
    }

    /// <summary>
    /// Событие для фонарика
    /// </summary>
    public event System.Action<bool> OnLampStateChanged;

    /// <summary>
    /// Фонарик включен ли
    /// </summary>
    public bool LampActive
    {
        get
        {
            return _lampActive;
        }
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        // Lamp and both hands start hidden, so they appear only on demand.
        _lamp.SetActive(false);
        _lampActive = false;
        _leftHand.gameObject.SetActive(false);
        _rightHand.gameObject.SetActive(false);
    }

    /// <summary>
    /// Переключении состояния фонарика
    /// </summary>
    public void SwitchLampState()
    {
        _lampActive = !_lampActive;
        if (_lampActive)
        {
            ActivateLamp();
        }
        else
        {
            DeactivateLamp();
        }
    }

    /// <summary>
    /// Смерть игрока
    /// </summary>
    public void Death(float delay)
    {
        // The trigger call is not tracked, so it cannot be cancelled; two calls fire the trigger
        // twice.
        StartCoroutine(Delay(delay, () =>
        {
            _cameraAnimator.SetTrigger("Death");
        }));
    }

    /// <summary>
    /// Активация фонарика
    /// </summary>
    public void ActivateLamp()
    {
        // Turning the lamp off and on within 0.6 seconds would otherwise let the old coroutine
        // hide the hand and lamp that were just shown.
        if (_lampCorutine != null)
        {
            StopCoroutine(_lampCorutine);
        }

        _lampActive = true;
        _leftHand.gameObject.SetActive(true);
        _lamp.SetActive(true);
        _leftHand.SetBool("Activate", true);

        if (OnLampStateChanged != null)
        {
            OnLampStateChanged(true);
        }
    }

    /// <summary>
    /// Деактивация фонарика
    /// </summary>
    public void DeactivateLamp()
    {
        if (_lampCorutine != null)
        {
            StopCoroutine(_lampCorutine);
        }

        _lampActive = false;
        _leftHand.SetBool("Activate", false);

        _lampCorutine = Delay(0.6f, () =>
        {
            _leftHand.gameObject.SetActive(false);
            _lamp.SetActive(false);
        });

        StartCoroutine(_lampCorutine);
        if (OnLampStateChanged != null)
        {
            OnLampStateChanged(false);
        }
    }

    /// <summary>
    /// Поднять предмет
    /// </summary>
    public void PickUp(System.Action animCallBack = null)
    {
        // A new pick-up restarts the one-second timer, so the earlier callback is dropped and
        // never runs.
        if (_pickUpCorutine != null)
        {
            StopCoroutine(_pickUpCorutine);
        }

        _rightHand.gameObject.SetActive(true);
        _rightHand.SetTrigger("PickUp");

        _pickUpCorutine = Delay(1, () =>
        {
            _rightHand.gameObject.SetActive(false);
            if (animCallBack != null)
            {
                animCallBack();
            }
        });

        StartCoroutine(_pickUpCorutine);
    }
    /// <summary>
    /// Задержка
    /// </summary>
    /// <param name="time"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    private IEnumerator Delay(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }
}
