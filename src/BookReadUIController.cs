/*
 * Shows a book's two pages and optional picture on a screen that pauses the game while it is open.
 * Shown fills the texts, keeps an optional callback and sets timeScale to 0. Either back button
 * calls Hide, which runs that callback, closes the screen and sets timeScale back to 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BookReadUIController : MonoBehaviour
{
    [SerializeField]
    private GameObject _screen;
    [SerializeField]
    private Text _leftPage;
    [SerializeField]
    private Text _rightPage;
    [SerializeField]
    private Button _backBtn1;
    [SerializeField]
    private Button _backBtn2;
    [SerializeField]
    private Image _picture;
    [SerializeField]
    private AudioClip _buttonClick;

    private Action _callback;

    private void Awake()
    {
        _screen.SetActive(false);
        _backBtn1.onClick.AddListener(Hide);
        _backBtn2.onClick.AddListener(Hide);
        // Only the second back button gets the click sound; the first closes silently.
        _backBtn2.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
    }

    public void Shown(Book book, Action callback = null)
    {
        _callback = callback;
        _screen.SetActive(true);
        _leftPage.text = book.LeftPage;
        _rightPage.text = book.RightPage;

        // The picture is disabled when the book has none, so the sprite from the previous book is
        // not left on screen.
        if (book.Picture != null)
        {
            _picture.enabled = true;
            _picture.sprite = book.Picture;
        }
        else
        {
            _picture.enabled = false;
        }

        // With timeScale at 0, time-scaled updates and physics stand still until Hide restores it.
        Time.timeScale = 0;
    }

    public void Hide()
    {
        // The callback runs before the screen closes and before time resumes.
        _callback?.Invoke();
        _screen.SetActive(false);
        Time.timeScale = 1;
    }
}
