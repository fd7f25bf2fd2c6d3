namespace Achievements
{
    /// <summary>
    /// Achievements; the name is the iOS id and the save file name. Default means none.
    /// </summary>
    public enum AchievementID
    {
        Default,
        FirstStep,
        WhoHere,
        DuckAndCover,
        Shade,
        MissingPart,
        MrFreeman,
        Ghost,
        Vanquisher,
        Hero,
        Spectre,
        Blackout,
        KnowItAll,
        OpenDiary,
        InvisibleMan,
        MeatStew,
        Collector,
        Survivalism,
        LightSteps,
        DarkestDungeon,
        GoGoGo,
        Literatemonster,
        Pinkerton,
    }
}
