/*
 * Checks the tuning panel shown with WithSettings: its sliders change the player's speed and the
 * enemy's detection angle, the values survive a new start, and switching off ads lets the chapter
 * restart go ahead without a rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class SettingsPanelTests : LevelTest
{
    [Fact]
    public void TheTuningSlidersSetPlayerAndEnemyAndComeBackAndAdsOffSkipsTheRestartAd()
    {
        Level.WithSettings = true;
        StartLevel();
        WakeUp();
        Assert.Equal(3f, Get<float>(Level.Player.GetComponent<FirstPersonController>(), "_speed"));
        Assert.Equal(90f, Get<float>(Level.Enemy, "_detectAngle"));

        Level.Settings.PlayerSpeed.value = 5.27f;
        Level.Settings.DetectAngle.value = 120.6f;
        // Slider values are reduced before use: 5.27 becomes 5.2 for speed, the label shows "5.2",
        // and 120.6 becomes 121 for the angle.
        Assert.Equal(5.2f, Get<float>(Level.Player.GetComponent<FirstPersonController>(), "_speed"));
        Assert.Equal("5.2", Level.Settings.PlayerSpeedValue.text);
        Assert.Equal(121f, Get<float>(Level.Enemy, "_detectAngle"));

        NewStart();
        StartLevel();
        Assert.Equal(5.2f, Get<float>(Level.Player.GetComponent<FirstPersonController>(), "_speed"));
        Assert.Equal(121f, Get<float>(Level.Enemy, "_detectAngle"));

        Level.Settings.enableAds.isOn = false;
        Level.Player.Death(DeathType.KillEnemy);
        Assert.True(Get<Button>(Level.GameOver, "_restartChapterButtonStump").enabled);
        Get<Button>(Level.GameOver, "_restartChapterButtonStump").onClick.Invoke();
        FrameLoop.Frame();
        Assert.True(Loaded("Loading"));
        // With ads off, the restart button goes straight to loading without the log line that a
        // reward was shown.
        Assert.False(Logged("Reward show"));
    }
}
