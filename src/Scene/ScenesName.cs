namespace Scene
{
    /// <summary>
    /// The Unity scenes; each name is the scene name given to SceneManager.
    /// </summary>
    public enum ScenesName
    {
        MainMenu,
        Loading,
        GameLevel,
        Achievements,
    }
}
