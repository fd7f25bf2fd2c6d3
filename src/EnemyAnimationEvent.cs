/*
 * Passes end-of-path and footstep callbacks from the enemy's animation on to listeners and to the
 * enemy's audio controller. The left and right feet share one sound for each gait.
 */
using System;
using UnityEngine;

public class EnemyAnimationEvent : MonoBehaviour
{
    public event Action OnEndWay;

    private EnemyAudioController EnemyAudioController;

    private void Start()
    {
        // Resolved in Start from the EnemyController singleton's object, so a footstep call made
        // before Start finds it unset.
        EnemyAudioController = SceneSingelton<EnemyController>.Instance.transform.GetComponent<EnemyAudioController>();
    }

    public void EndWay()
    {
        if (OnEndWay != null)
            OnEndWay.Invoke();
    }

    private void LeftFoodWalk()
    {
        EnemyAudioController.FootStepWalk();
    }

    private void RightFoodWalk()
    {
        EnemyAudioController.FootStepWalk();
    }

    private void LeftFoodRun()
    {
        EnemyAudioController.FootStepRun();
    }

    private void RightFoodRun()
    {
        EnemyAudioController.FootStepRun();
    }
}
