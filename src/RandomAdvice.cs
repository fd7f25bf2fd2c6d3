/*
 * At Awake, picks one LocalizatedText from the list at random and shows its string in this
 * object's Text component.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class RandomAdvice : MonoBehaviour
{
    [SerializeField]
    private List<LocalizatedText> _texts;

    private Text _text;

    private void Awake()
    {
        _text = GetComponent<Text>();
        _text.text = _texts[Random.Range(0, _texts.Count)].ToString();
    }
}
