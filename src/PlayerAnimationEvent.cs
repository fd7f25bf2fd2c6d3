/*
 * Turns three moments of the player's scripted animations into C# events, and GameActions
 * subscribes to all three to end cutscenes and start the enemy walk. Each method checks for
 * listeners first, so a call with none subscribed does nothing.
 */
using System;
using UnityEngine;

public class PlayerAnimationEvent : MonoBehaviour
{
    public event Action OnPlayerEndWayToTable;
    public event Action OnHalfWayToTableInOffice;
    public event Action OnFallFromBalkonyEnd;

    public void PlayerEndWayToTable()
    {
        if (OnPlayerEndWayToTable != null)
        {
            OnPlayerEndWayToTable.Invoke();
        }
    }

    public void HalfWayToTableInOffice()
    {
        if (OnHalfWayToTableInOffice != null)
        {
            OnHalfWayToTableInOffice.Invoke();
        }
    }

    public void FallFromBalkonyEnd()
    {
        if (OnFallFromBalkonyEnd != null)
        {
            OnFallFromBalkonyEnd.Invoke();
        }
    }
}
