/*
 * A chapter restart button. It moves its StateButton between active, loading and inactive, lets it
 * become active or loading only if the chapter has been reached at the current difficulty, and
 * raises OnUseBtnClick with its chapter when the active button is clicked.
 */
using UnityEngine;
using System;

public class RestartChapterBtn : MonoBehaviour
{
    public event Action<ChapterNumber> OnUseBtnClick;

    [SerializeField] private ChapterNumber _chapter = ChapterNumber.Continue;
    [SerializeField] private StateButton _btn = null;

    public ChapterNumber Chapter
    {
        get { return _chapter; }
    }

    public StateButton StateButton
    {
        get { return _btn; }
    }

    /// <summary>
    /// In debug builds every chapter counts as reached. Otherwise chapter One is always reached,
    /// and chapter N needs the PlayerPrefs key ReachedChapter plus the previous chapter plus the
    /// difficulty name: Three on Hard needs "ReachedChapterTwoHard". Unknown chapters count as not
    /// reached.
    /// </summary>
    private bool _chapterReached
    {
        get
        {
            if (Debug.isDebugBuild)
                return true;

            string hardness = ComplexityController.Complexity.ToString();

            if (_chapter == ChapterNumber.Continue)
            {
                // Continue needs a finished chapter one and a save made at the current difficulty;
                // a missing ContinueQuality key reads as an empty string and never matches.
                if (PlayerPrefs.HasKey("ChapterOne") 
                    && PlayerPrefs.GetString("ContinueQuality").Equals(ComplexityController.Complexity.ToString()))
                {
                    return true;
                }

                return false;
            }
            if (_chapter == ChapterNumber.One)
            {
                return true;
            }

            if (_chapter == ChapterNumber.Two)
            {
                if (PlayerPrefs.HasKey("ReachedChapterOne" + hardness))
                {
                    return true;
                }

                return false;
            }

            if (_chapter == ChapterNumber.Three)
            {
                if (PlayerPrefs.HasKey("ReachedChapterTwo" + hardness))
                {
                    return true;
                }

                return false;
            }

            if (_chapter == ChapterNumber.Fourth)
            {
                if (PlayerPrefs.HasKey("ReachedChapterThree" + hardness))
                {
                    return true;
                }

                return false;
            }

            if (_chapter == ChapterNumber.Five)
            {
                if (PlayerPrefs.HasKey("ReachedChapterFourth" + hardness))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }

    private void Awake()
    {
        _btn.OnActiveButtonClick += ActiveBtnClick;
    }

    /// <summary>
    /// Deactivation ignores reach, while ActivateBtn and LoadingBtn leave unreached chapters in
    /// whatever state they already have.
    /// </summary>
    public void DeactivateBtn()
    {
        _btn.ChangeStateToUnactive();
    }

    public void ActivateBtn()
    {
        if (_chapterReached)
        {
            _btn.ChangeStateToActive();
        }
    }

    public void LoadingBtn()
    {
        if (_chapterReached)
        {
            _btn.ChangeStateToLoading();
        }
    }

    private void ActiveBtnClick()
    {
        if (OnUseBtnClick != null)
        {
            OnUseBtnClick.Invoke(_chapter);
        }
    }
}
