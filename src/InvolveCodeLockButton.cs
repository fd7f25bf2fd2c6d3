/*
 * Acts as a key on a code lock: an interaction invokes OnClick with the string of its label text,
 * so one listener can serve every key. StringEvent exists because UnityEvent<string> needs a
 * concrete serializable subclass to show in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class StringEvent : UnityEvent<string>{}
  
public class InvolveCodeLockButton : InvolveComponent
{
    [SerializeField] private LocalizatedText buttonText;
    [SerializeField] public StringEvent OnClick;

    private void Awake() 
    {
        Init(null, null, null, null);    
    }

    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        OnClick.Invoke(buttonText.ToString());
    }
}
