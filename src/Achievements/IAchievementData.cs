namespace Achievements
{
    /// <summary>
    /// Saved with BinarySave, whose binder admits types of this interface's assembly only, so the data types
    /// live here beside it.
    /// </summary>
    public interface IAchievementData
    {
        string Id { get; }
        double Progress { get; }
        double CompleteProgress { get; }
        bool Completed { get; }
    }
}
