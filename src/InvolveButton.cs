/*
 * Sends an interaction straight to a UnityEvent set in the inspector, ignoring the noise flag and
 * the callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InvolveButton : InvolveComponent
{
    [SerializeField]
    public UnityEvent OnClick;
    [SerializeField] InventoryUIController uIController;

    private void Awake() 
    {
        Init(null, null, null, null);    
    }

    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        OnClick.Invoke();
    }
}
