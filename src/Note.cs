/*
 * Holds a localized note text. Waking up or setting Text pushes the current-language string to
 * listeners. Interacting raises onUse and shows the text through the UI controller, with no
 * permission check.
 */
using UnityEngine;
using UnityEngine.Events;

public class Note : InvolveComponent {
    [SerializeField] private UnityEvent onUse;
    [SerializeField] private StringEvent onTextChanged;
    [SerializeField] private LocalizatedText text;

    public LocalizatedText Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
            onTextChanged.Invoke(text.ToString());
        }
    }

    void Awake()
    {
        onTextChanged.Invoke(text.ToString());
        Init();
    }

    public override void Involve(bool makeNoize=true, System.Action callback=null)
    {
        onUse.Invoke();
        SceneSingelton<UIController>.Instance.ShowNote(text.ToString());
    }
}
