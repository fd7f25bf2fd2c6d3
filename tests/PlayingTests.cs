using UnityEngine;
using Xunit;
using static Build;

public class PlayingTests : LevelTest
{
    [Fact]
    public void TheLevelStarts()
    {
        StartLevel();
        NoErrors();
    }
}
