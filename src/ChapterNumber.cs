/// <summary>
/// Chapters of the game; Continue (0) resumes the saved chapter.
/// </summary>
public enum ChapterNumber
{
    Continue = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Fourth = 4,
    Five = 5,
}
