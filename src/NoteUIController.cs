/*
 * Shows a note's text on a panel and pauses the game while it is open; Close, also run by the exit
 * button, hides it and sets time back to 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NoteUIController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Button exitButton;
    [SerializeField] private GameObject screen;

    private void Start()
    {
        exitButton.onClick.AddListener(Close);
    }

    public void Open(string text)
    {
        screen.SetActive(true);

        this.text.text = text;

        Time.timeScale = 0;
    }

    public void Close()
    {
        screen.SetActive(false);

        Time.timeScale = 1;
    }
}
