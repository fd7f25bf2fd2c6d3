/*
 * A serializable UnityEvent whose listeners each receive an Action argument.
 */
using System;
using UnityEngine.Events;

[System.Serializable]
public class CustomActionEvent : UnityEvent<Action>
{

}
