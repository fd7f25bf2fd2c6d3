/*
 * Wraps PlayerPrefs save keys: presence-only flags, clearing chapter progress, and writing chapter
 * completions for a chosen starting chapter.
 */
using UnityEngine;

public static class SaveManagementHelper
{
    public static bool IsPermanentVariableSet(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Only the key's presence matters; the empty value is never read through this helper.
    /// </summary>
    public static void SetPermanentVariable(string key)
    {
        PlayerPrefs.SetString(key, string.Empty);
    }

    /// <summary>
    /// Removes only the chapter completion keys and ShownChaperBtn; keys such as ReachedChapter…,
    /// ContinueQuality and StoryWatched are left alone.
    /// </summary>
    public static void ClearSave()
    {
        PlayerPrefs.DeleteKey("ChapterOne");
        PlayerPrefs.DeleteKey("ChapterTwo");
        PlayerPrefs.DeleteKey("ChapterThree");
        PlayerPrefs.DeleteKey("ChapterFourth");
        PlayerPrefs.DeleteKey("ChapterFive");

        PlayerPrefs.DeleteKey("ShownChaperBtn");
    }

    public static void SetProgress(ChapterNumber chapter)
    {
        // Marks each chapter before the target as "Done": Fourth writes ChapterOne, ChapterTwo and
        // ChapterThree plus ShownChaperBtn. One and any other value write nothing, so callers
        // clear the save first to drop later chapters.
        switch (chapter)
        {
            case ChapterNumber.One:
                break;
            case ChapterNumber.Two:
                PlayerPrefs.SetString("ChapterOne", "Done");
                PlayerPrefs.SetString("ShownChaperBtn", string.Empty);
                break;
            case ChapterNumber.Three:
                PlayerPrefs.SetString("ChapterOne", "Done");
                PlayerPrefs.SetString("ChapterTwo", "Done");
                PlayerPrefs.SetString("ShownChaperBtn", string.Empty);
                break;
            case ChapterNumber.Fourth:
                PlayerPrefs.SetString("ChapterOne", "Done");
                PlayerPrefs.SetString("ChapterTwo", "Done");
                PlayerPrefs.SetString("ChapterThree", "Done");
                PlayerPrefs.SetString("ShownChaperBtn", string.Empty);
                break;
            case ChapterNumber.Five:
                PlayerPrefs.SetString("ChapterOne", "Done");
                PlayerPrefs.SetString("ChapterTwo", "Done");
                PlayerPrefs.SetString("ChapterThree", "Done");
                PlayerPrefs.SetString("ChapterFourth", "Done");
                PlayerPrefs.SetString("ShownChaperBtn", string.Empty);
                break;
        }
    }
}
