/*
 * Drives chapter three of the level frame by frame with FrameLoop and checks how the enemy
 * behaves: patrolling, spotting and chasing the player, opening a door, searching where the player
 * was last seen, fear audio near it, the dark zone, pulling the player out of a hiding shelf, and
 * the game over screen's checkpoint restart with and without an ad. Tests that change difficulty,
 * saved prefs or ad fill do so before the level starts. The enemy is moved by writing its
 * transform directly. Its component lookups are fetched again from Level.Enemy on every read.
 */
using System.Collections.Generic;
using System.Linq;
using Achievements;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Build;

public class EnemyTests : LevelTest
{
    /// <summary>
    /// Scans every live Transform for an exact name match. Unity names instantiated copies with a
    /// "(Clone)" suffix, so this can tell whether a spawned object such as "Demon(Clone)" currently
    /// exists.
    /// </summary>
    private static bool Exists(string name) => Object.FindObjectsOfType(typeof(Transform)).Any(t => t.name == name);

    /// <summary>
    /// Each of these properties calls GetComponent on every access rather than caching, so a read
    /// always sees the enemy that Level holds at that moment.
    /// </summary>
    private NavMeshAgent Agent => Level.Enemy.GetComponent<NavMeshAgent>();
    private Animator EnemyAnimator => Level.Enemy.GetComponent<Animator>();
    private AudioSource EnemyVoice => Level.Enemy.GetComponent<AudioSource>();

    /// <summary>Puts the enemy here, looking the given way.</summary>
    private void PlaceEnemy(Vector3 position, Vector3 looking)
    {
        Level.Enemy.transform.position = position;
        // LookRotation turns the enemy's forward axis to the given direction, which lets a test
        // aim its view at the player or away from it.
        Level.Enemy.transform.rotation = Quaternion.LookRotation(looking);
    }

    [Fact]
    public void TheEnemyPatrolsItsWaypointsAtThePatrolSpeedTalkingToItself()
    {
        StartChapterThree();
        // Only the first three children of the waypoint parent are tracked; any further waypoints
        // are ignored by this check.
        var points = Enumerable.Range(0, 3).Select(i => Level.EnemyPoints.GetChild(i).position).ToList();
        var visited = new HashSet<int>();
        // 300 frames of 0.1 s give 30 s of simulated time. A waypoint counts as visited if the
        // enemy is within 0.5 units of it on any single frame.
        for (int i = 0; i < 300; i++)
        {
            FrameLoop.Frame(0.1f);
            for (int p = 0; p < points.Count; p++)
                if (Vector3.Distance(points[p], Level.Enemy.transform.position) < 0.5f) visited.Add(p);
        }

        // Reaching at least two distinct points shows the enemy moves from waypoint to waypoint
        // rather than waiting at one.
        Assert.True(visited.Count >= 2);
        Assert.Equal(NormalGameComplexity.PatrollingSpeed, Agent.speed);
        Assert.True(EnemyAnimator.GetBool("Patroling"));
        Assert.StartsWith("_patrollingVoices", EnemyVoice.clip.name);
        NoErrors();
    }

    [Fact]
    public void SeeingThePlayerTheEnemyChasesAtTheChaseSpeedAndKills()
    {
        // Hard difficulty is chosen before the level starts, so the chase speed checked below is
        // the hard value.
        ComplexityController.Complexity = GameQuality.Hard;
        StartChapterThree();
        var player = Level.Player.transform.position;
        // The enemy stands 10 units from the player along +z and faces -z, back toward the player,
        // so the player is in its view from the first frame.
        PlaceEnemy(player + new Vector3(0, 0, 10), -Vector3.forward);

        FrameLoop.Run(1.5f);
        Assert.True(Level.Enemy.IsDetectPlayer);
        // Detection is also recorded as a PlayerPrefs key.
        Assert.True(PlayerPrefs.HasKey("DetectPlayer"));
        Assert.Equal(HardGameComplexity.MoveToPlayerSpeed, Agent.speed);
        Assert.True(EnemyAnimator.GetBool("Run"));

        // Six more seconds give the chase time to reach the player. The death disables the
        // player's controls, shows the game over screen, counts one death and advances both
        // achievements.
        FrameLoop.Run(6f);
        Assert.False(Level.Player.GetComponent<FirstPersonController>().enabled);
        Assert.True(Get<GameObject>(Level.GameOver, "_screen").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("DeathCount"));
        Assert.Equal(1, Progress(AchievementID.MeatStew));
        Assert.True(Progress(AchievementID.Survivalism) >= 1);
        NoErrors();
    }

    [Fact]
    public void TheEnemyOpensAnUnlockedDoorInItsWay()
    {
        StartChapterThree();
        var door = Level["JamDoorTwo"].GetComponent<InvolveDoor>();
        var beyond = new GameObject("Beyond").transform;
        // The target sits 5 units past the door and the enemy 2 units before it, on the same line
        // and with the same vertical offset, so the straight path runs through the door.
        beyond.position = door.transform.position + new Vector3(0, -0.6f, 5);
        // The waypoint list is replaced by this single point, so the enemy heads toward it through
        // the door.
        Level.Enemy.ChangeWayPoints(new List<Transform> { beyond });
        PlaceEnemy(door.transform.position + new Vector3(0, -0.6f, -2), Vector3.forward);

        FrameLoop.Run(1f);

        Assert.True(door.IsOpened);
    }

    [Fact]
    public void LosingThePlayerBehindAWallTheEnemySearchesTheLastPlaceLooksAroundAndPatrolsAgain()
    {
        StartChapterThree();
        var wall = Level["Wall"].transform.position;
        // The enemy is 10 units from the wall facing it, and the player 3 units out on the same
        // side, so the player is seen before moving behind the wall.
        PlaceEnemy(wall + new Vector3(0, 0, 10), -Vector3.forward);
        Level.Player.transform.position = wall + new Vector3(0, 0, 3);
        FrameLoop.Run(0.5f);
        Assert.True(Level.Enemy.IsDetectPlayer);

        // The player spends exactly one frame 8 units on the far side of the wall, which becomes
        // the last known position. The player is then moved far away, where the enemy no longer
        // sees them.
        var hiding = wall + new Vector3(0, 0, -8);
        Level.Player.transform.position = hiding;
        FrameLoop.Frame();
        Level.Player.transform.position = new Vector3(200, 1, 200);
        FrameLoop.Run(1.5f);
        Assert.False(Level.Enemy.IsDetectPlayer);
        // The destination is the one-frame hiding spot and not the player's current position, so
        // the enemy searches where the player was last seen.
        Assert.Equal(hiding, Agent.destination);

        FrameLoop.Run(7f);
        // After 7 more seconds neither running nor patrolling is set, and a lost-player voice
        // plays while the enemy stands and looks around. Five seconds after that, patrolling
        // resumes.
        Assert.False(EnemyAnimator.GetBool("Run") || EnemyAnimator.GetBool("Patroling"));
        Assert.StartsWith("_lostPlayerVoices", EnemyVoice.clip.name);

        FrameLoop.Run(5f);
        Assert.True(EnemyAnimator.GetBool("Patroling"));
        NoErrors();
    }

    [Fact]
    public void FearStartsNearTheEnemyRelaxesAfterTheDelayAndLightStepsCountsOnce()
    {
        StartChapterThree();
        var audio = Level.Player.GetComponent<PlayerAudioController>();
        Level.Enemy.Deactivate();
        // The enemy is deactivated and placed 2 units beside the player, so only the effects of
        // being near it are observed.
        PlaceEnemy(Level.Player.transform.position + new Vector3(2, 0, 0), Vector3.right);

        FrameLoop.Run(0.5f);
        Assert.True(audio._audioSource2.isPlaying);
        Assert.Same(audio._nearEnemySound, audio._audioSource2.clip);
        Assert.Same(audio._nearEnemyMusic, audio._audioSourceMusic.clip);

        // Light Steps is still incomplete after 6.5 s near the enemy and complete after 10.5 s, so
        // its threshold lies between those two times. It is checked once and does not reset.
        FrameLoop.Run(6f);
        Assert.False(Completed(AchievementID.LightSteps));
        FrameLoop.Run(4f);
        Assert.True(Completed(AchievementID.LightSteps));

        // Once the enemy is moved 20 units away, the fear sound is still playing 1.5 s later and
        // has stopped by 2.5 s, which brackets the relax delay.
        Level.Enemy.transform.position += new Vector3(20, 0, 0);
        FrameLoop.Run(1.5f);
        Assert.True(audio._audioSource2.isPlaying);
        FrameLoop.Run(1f);
        Assert.False(audio._audioSource2.isPlaying);
        NoErrors();
    }

    [Fact]
    public void TheDarkZoneKillsWithoutTheLampAndTheDemonAppears()
    {
        StartChapterThree();
        // Entering the dark zone without the lamp enables noise and grain on the main camera and
        // completes the achievement immediately.
        Enter("DarkZone");
        Assert.True(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndGrain>().enabled);
        Assert.True(Completed(AchievementID.DarkestDungeon));

        // By 3.2 s the player has lost control, the enemy is frozen (read from a private field),
        // and a demon clone exists. Two seconds later the clone is gone.
        FrameLoop.Run(3.2f);
        Assert.False(Level.Player.GetComponent<FirstPersonController>().enabled);
        Assert.True(Get<bool>(Level.Enemy, "_isFreezed"));
        Assert.True(Exists("Demon(Clone)"));
        FrameLoop.Run(2f);
        Assert.False(Exists("Demon(Clone)"));
        NoErrors();
    }

    [Fact]
    public void TheLampOrLeavingStopsTheDarkZone()
    {
        // The first three chapters are marked done before the level starts, and the lamp is picked
        // up so that the lamp button can be used inside the zone.
        Done("ChapterOne", "ChapterTwo", "ChapterThree");
        StartLevel();
        WakeUp();
        Interact("LampItem");
        Enter("DarkZone");
        // With the lamp on, the player still has control after 4 s, which is past the 3.2 s the
        // unlit zone took to kill, and the noise effect is off.
        Get<Button>(Level.Screen, "_lampButton").onClick.Invoke();
        FrameLoop.Run(4f);
        Assert.True(Level.Player.GetComponent<FirstPersonController>().enabled);
        Assert.False(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndGrain>().enabled);

        // Switching the lamp off and then moving 20 units out of the zone also leaves the player
        // alive after 4 s.
        Get<Button>(Level.Screen, "_lampButton").onClick.Invoke();
        FrameLoop.Frame();
        Level.Player.transform.position += new Vector3(0, 0, 20);
        FrameLoop.Run(4f);
        Assert.True(Level.Player.GetComponent<FirstPersonController>().enabled);
        NoErrors();
    }

    [Fact]
    public void HiddenInAShelfNextToTheEnemyThePlayerIsPulledOut()
    {
        StartChapterThree();
        Interact("Shelf");
        Assert.NotNull(Level.Player.HidenObject);
        PlaceEnemy(Level.Player.transform.position + new Vector3(2, 0, 0), -Vector3.right);

        // The enemy is 2 units away when the hidden player presses interact. The pull-out
        // animation flag is set at once, and by 3.5 s the player is dead.
        InteractButton.onClick.Invoke();
        Assert.True(EnemyAnimator.GetBool("GetOutOfLocker"));
        FrameLoop.Run(3.5f);
        Assert.False(Level.Player.GetComponent<FirstPersonController>().enabled);
        Assert.True(Get<GameObject>(Level.GameOver, "_screen").activeSelf);
        NoErrors();
    }

    /// <summary>
    /// Read through a private field each time, so every access sees the current game over screen.
    /// </summary>
    private Button ChapterRestart => Get<Button>(Level.GameOver, "_restartChapterButtonStump");

    [Fact]
    public void AfterDeathTheCheckpointAdRestartsTheLevelAtTheFirstUnfinishedChapter()
    {
        PlayerPrefs.SetString("ShownChaperBtn", "");
        StartChapterThree();
        // Death is triggered directly. The restart button is shown and enabled at once, and the
        // game over screen itself is active by 2.1 s.
        Level.Player.Death(DeathType.KillEnemy);
        Assert.True(ChapterRestart.gameObject.activeSelf);
        Assert.True(ChapterRestart.enabled);
        FrameLoop.Run(2.1f);
        Assert.True(Get<GameObject>(Level.GameOver, "_screen").activeSelf);

        ChapterRestart.onClick.Invoke();
        // The click shows a rewarded ad, and the test confirms this through the log.
        Assert.True(Logged("Reward show"));
        // Waits up to 200 frames for the loading scene's continue button to exist and be active.
        // Unity's bool conversion on Loading.Continue covers the frames before that button exists.
        for (int i = 0; i < 200 && !(Loading.Continue && Loading.Continue.gameObject.activeSelf); i++) FrameLoop.Frame();
        Loading.Continue.onClick.Invoke();
        FrameLoop.Run(1f);

        // The reloaded level resumes at chapter three with the player in control.
        Assert.Equal("ChapterThree", Level.Quests.CurrentQuest.ID);
        Assert.True(Level.Player.GetComponent<FirstPersonController>().enabled);
        NoErrors();
    }

    [Fact]
    public void WithNoAdTheCheckpointRestartIsOfferedAfterFiveSecondsForFree()
    {
        // Ad requests get no fill, so no rewarded ad is ever available.
        GoogleMobileAds.Api.MobileAds.NoFill = true;
        StartChapterThree();
        Level.Player.Death(DeathType.KillEnemy);
        FrameLoop.Run(1f);
        // At 1 s after death the restart button is still disabled, and by 5.5 s it is enabled,
        // which brackets the five-second delay for the free offer.
        Assert.False(ChapterRestart.enabled);

        FrameLoop.Run(4.5f);
        Assert.True(ChapterRestart.enabled);
        ChapterRestart.onClick.Invoke();
        FrameLoop.Frame();

        // One frame after the click the loading scene is loaded and the free checkpoint restart
        // event is logged, with no ad shown.
        Assert.True(Loaded("Loading"));
        Assert.True(Logged("AppsFlyer.trackEvent Use - Free CheckPoint Restart"));
    }
}
