/*
 * Keypad lock whose on-screen text also serves as the input buffer: OnButtonClick appends to it,
 * Erase and Clear edit it, and reaching maxCharacters submits it to Try. A match removes the full
 * note from the inventory, raises OnSuccess and latches isOpen. Once isOpen is set, every attempt
 * only raises OnUsingWhileOpened.
 */
using QuestSystems;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class CodeLock : MonoBehaviour
{
    public UnityEvent OnSuccess, OnFailure, OnUsingWhileOpened, OnInput;
    [SerializeField] private PickUp _FullNote;

    [SerializeField] private InventoryUIController uiController;
    [SerializeField] private LocalizatedText password;
    private bool isOpen;
    [SerializeField] private TextMeshProUGUI codeText;

    //Properties

    public LocalizatedText Password { get => password; set => password = value; }
    public bool IsOpen { get => isOpen; set => isOpen = value; }

    [SerializeField] private int maxCharacters = 6;
    //Methodic

    private void Start()
    {
        codeText.text = string.Empty;
    }

    public void Try() 
    {
        if(isOpen)
        {
            OnUsingWhileOpened.Invoke();
            // The return skips the clearing step, so "Error" stays in the field.
            codeText.text = "Error";
            return;
        }
        // Compares the input with the string form of password, which CodeSetuper fills with the
        // generated digits for both languages.
        if (codeText.text == password.ToString()) 
        {
            uiController.DeleteFromInventory(_FullNote.Item);
            OnSuccess.Invoke();
            isOpen = true;
        }
        else
        {
            OnFailure.Invoke();
        }
        codeText.text = string.Empty;
    }
    public void Erase() 
    {
        if (codeText.text.Length == 0) return;
        codeText.text = codeText.text.Substring(0, codeText.text.Length - 1);
    }
    public void Clear() 
    {
        if (codeText.text.Length == 0) return;
        codeText.text = string.Empty;

    }
    public void OnButtonClick(string textToAdd) 
    {
        OnInput.Invoke();
        codeText.text += textToAdd;
        // Trims overflow. For example, with 6 allowed, "12345" plus "67" becomes "123456", which
        // then triggers Try.
        if(codeText.text.Length > maxCharacters) codeText.text = codeText.text.Substring(0, maxCharacters);
        if (codeText.text.Length == maxCharacters)
        {
            Try();
        }
    }
}
