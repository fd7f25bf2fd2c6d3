/*
 * Drives the enemy's child Animator from game states. Most methods clear the Patroling and Run
 * bools, so at most one locomotion state is on, while triggers start one-off actions. Attack picks
 * one of two attack triggers and runs an optional callback after a short delay. The Animator is
 * looked up in Start, so calls made before Start reach a null field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using UnityEngine;

public class EnemyAnimations : MonoBehaviour
{
    Animator _animator;
    void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        
    }
    public void Patrolling()
    {
        _animator.SetBool("Patroling", true);
        _animator.SetBool("Run", false);

    }
    public void ChangeAnimatorSpeed(float speed)
    {
        _animator.speed = speed;
    }
    public void GetOutOfLocker()
    {
        _animator.SetTrigger("GetOutOfLocker");
        _animator.SetBool("Patroling", false);
        _animator.SetBool("Run", false);
    }
    public void GetOutOfBad()
    {
        _animator.SetTrigger("GetOutOfBad");
        _animator.SetBool("Patroling", false);
        _animator.SetBool("Run", false);
    }
    public void Run()
    {
        _animator.SetBool("Patroling", false);
        _animator.SetBool("Run", true);
    }
    public void Idle()
    {
        _animator.SetBool("Patroling", false);
        _animator.SetBool("Run", false);
    }
    public void HitTrap()
    {
        // Clears the flag that LeaveTrap sets, so a new trap hit starts with LeaveTrap false.
        _animator.SetBool("LeaveTrap", false);
        _animator.SetTrigger("HitTrap");
        _animator.SetBool("Patroling", false);
        _animator.SetBool("Run", false);
    }
    public void LeaveTrap()
    {
        _animator.SetBool("LeaveTrap", true);
        _animator.SetBool("Patroling", false);
        _animator.SetBool("Run", false);
    }
    public void Angry()
    {
        _animator.SetTrigger("Angry");
     
    }
    public void Attack(Action onAttacked)
    {
        // The integer overload of Range excludes its upper bound, so num is 0 or 1 and each attack
        // trigger has an even chance.
        int num = UnityEngine.Random.Range(0, 2);
        _animator.SetTrigger(num == 0 ? "AttackBackhand" : "AttackDownward");
        if(onAttacked != null)
        {
            // The callback fires 0.65 s after the trigger, in a coroutine on this component, so
            // disabling the component before then drops it.
            StartCoroutine(Delay(0.65f, () => {
                onAttacked?.Invoke();
            }));
        }
    }
    IEnumerator Delay(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }
}
