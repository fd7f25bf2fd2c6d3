namespace Analytics
{
    /// <summary>
    /// Timed first-session analytics events; the name is the event name.
    /// </summary>
    public enum EventName
    {
        FirstDead,
        ExitOffice,
        CompleteChapterOne,
    }
}
