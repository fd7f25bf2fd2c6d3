/*
 * Holds two-language page text and a picture; the page getters pick English or Russian on each
 * read from the cross-scene Localization flag, so a language switch shows without rebuilding the
 * book.
 */
using UnityEngine;


[System.Serializable]
public class Book 
{
    [Header("Russian")]
    [SerializeField] private string _leftPageRu;
    [SerializeField] private string _rightPageRu;
    [Header("English")]
    [SerializeField] private string _leftPageEn;
    [SerializeField] private string _rightPageEn;
    [SerializeField] private Sprite _picture;

    public Sprite Picture { get { return _picture; }}

    public string LeftPage { get { return CrossSceneSingelton<Localization>.Instance.English ? _leftPageEn : _leftPageRu; }}
    public string RightPage { get { return CrossSceneSingelton<Localization>.Instance.English ? _rightPageEn : _rightPageRu; }}
}
