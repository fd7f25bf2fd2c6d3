/*
 * Checks chapter three's scripted scenery and the first level's tutorial. Named trigger volumes,
 * entered with Enter, start scare scenes, open doors, flash the light and change the music. Idle
 * animations keep running, and a roach can be tapped. Simulated time is advanced to watch the
 * timed effects start and end. The tutorial test performs the first actions in order and checks
 * which hint object is active after each one, then starts the level again to show the tutorial
 * stays gone.
 */
using Achievements;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class ScareAndTutorialTests : LevelTest
{
    /// <summary>
    /// Alpha of the ghost's shared material colour; above 0 means the ghost is visible.
    /// </summary>
    private float GhostAlpha => Level["Ghost"].GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a;

    [Fact]
    public void ScareScenesPlayWhenThePlayerWalksIn()
    {
        StartChapterThree();

        Enter("GhostTrigger");
        Assert.True(Level["Ghost"].activeSelf);
        FrameLoop.Run(1f);
        Assert.True(Level["Ghost"].GetComponent<Animator>().GetBool("Fly"));
        Assert.True(GhostAlpha > 0);
        FrameLoop.Run(4.5f);
        // After 5.5 seconds in total the ghost is hidden again, and the scene's audio has faded to
        // volume 0.
        Assert.False(Level["Ghost"].activeSelf);
        Assert.Equal(0, Level["GhostScene"].GetComponent<AudioSource>().volume);

        Enter("ScareTrigger");
        FrameLoop.Run(0.5f);
        Assert.True(Level["ScareDoor"].GetComponent<InvolveDoor>().IsOpened);
        FrameLoop.Run(2f);
        // The scare trigger opens its door within half a second and shows the ghost again two
        // seconds later.
        Assert.True(Level["Ghost"].activeSelf);

        Enter("LightOffTrigger");
        var flash = Get<Image>(Level["LightOffTrigger"].GetComponent<LightOffDorClose>(), "_light");
        Assert.True(flash.gameObject.activeSelf);
        Assert.True(Level["LightOffDoor"].GetComponent<InvolveDoor>().IsOpened);
        FrameLoop.Run(2.1f);
        // The light flash is switched on when the trigger is entered, and it is off again within
        // 2.1 seconds.
        Assert.False(flash.gameObject.activeSelf);

        Enter("OpenDoorTrigger");
        Assert.True(Level["TriggeredDoor"].GetComponent<InvolveDoor>().IsOpened);

        var music = Get<AudioSource>(AudioController.Instance, "_musicSource");
        Enter("MusicTrigger");
        Assert.Equal("cellarMusic", music.clip.name);
        Enter("AudioTrigger");
        Assert.Equal("gameMusic", music.clip.name);
        // Entering the music triggers swaps the shared music clip, cellar music and then game
        // music, and the audio trigger carries its own creak clip.
        Assert.Equal("creak", Level["AudioTrigger"].GetComponent<AudioSource>().clip.name);
        NoErrors();
    }

    [Fact]
    public void SmallThingsMoveAndTheRoachDiesWhenTapped()
    {
        StartChapterThree();
        var fly = Level["Fly"].transform.localPosition;
        var fan = Level["Fan"].transform.eulerAngles.y;
        FrameLoop.Run(1f);
        // The fan turns about 90 degrees per second. DeltaAngle handles the wrap past 360; for
        // example, going from 350 to 80 gives 90.
        Assert.InRange(Mathf.DeltaAngle(fan, Level["Fan"].transform.eulerAngles.y), 85f, 95f);
        Assert.NotEqual(fly, Level["Fly"].transform.localPosition);
        var glow = Level["Glow"].GetComponent<Renderer>().sharedMaterial.GetColor("_OutlineColor").a;
        // The glow outline alpha and the pulse power must both lie strictly inside their ranges
        // after a second, which shows the animations are running.
        Assert.InRange(glow, 0.01f, 0.85f);
        Assert.InRange(Level["Pulse"].GetComponent<Renderer>().sharedMaterial.GetFloat("_Power"), 0.01f, 1f);

        Level["Glow"].GetComponent<ShaderAnimationAlpha>().Disable();
        // Disable sets the outline alpha to 0 at once.
        Assert.Equal(0, Level["Glow"].GetComponent<Renderer>().sharedMaterial.GetColor("_OutlineColor").a);

        var roach = Level["Tarakan"].GetComponent<Tarakan>();
        // Runs up to 1000 frames until the roach's movement animator has a nonzero speed, so the
        // tap lands while the roach is running.
        for (int i = 0; i < 1000 && Get<Animator>(roach, "_movement").speed == 0; i++) FrameLoop.Frame();
        Assert.True(Get<Animator>(roach, "_tarakan").GetBool("RUN"));
        roach.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        Assert.True(Get<Animator>(roach, "_tarakan").GetBool("DIE"));
        // Tapping, with a default PointerEventData, sets DIE and stops the movement animator.
        Assert.Equal(0, Get<Animator>(roach, "_movement").speed);
        NoErrors();
    }

    /// <summary>
    /// True when the named hint object on the tutorial is active.
    /// </summary>
    private bool Hint(string name) => Get<GameObject>(Level.Tutorial, name).activeSelf;

    [Fact]
    public void TheTutorialFollowsTheFirstActionsThenEndsForGood()
    {
        StartLevel();
        WakeUp();
        Assert.True(Hint("_helpJoystik"));
        // Starting the level shows the joystick hint and stores the WatchTutorial key.
        Assert.True(PlayerPrefs.HasKey("WatchTutorial"));

        Move(0, 1);
        Level.Joystick.OnPointerUp(null);
        Assert.False(Hint("_helpJoystik"));
        Assert.True(Hint("_helpRotate"));
        Look(5, 0);
        Level.Touchpad.OnPointerUp(null);
        // Each hint gives way to the next after its action: the rotate hint is followed by the
        // task hint within 0.6 seconds and is gone 0.6 seconds later.
        FrameLoop.Run(0.6f);
        Assert.True(Hint("_helpTask"));
        FrameLoop.Run(0.6f);
        Assert.False(Hint("_helpRotate"));
        Get<Button>(Level.Screen, "_openTaskMangerButton").onClick.Invoke();
        CloseDiary();
        Assert.False(Hint("_helpTask"));

        Face("OfficeKey");
        Assert.True(Hint("_helpPickUp"));
        Interact("OfficeKey");
        Assert.True(Hint("_helpItem"));
        Face("Shelf");
        Assert.True(Hint("_helpHide"));
        Interact("Shelf");
        Assert.True(Hint("_helpOnHide"));
        InteractButton.onClick.Invoke();
        Face("OfficeDoor");
        Assert.True(Hint("_helpInteract"));
        Interact("OfficeDoor");
        // After the last hint's action, the door interaction, the tutorial object is destroyed.
        Assert.True(Level.Tutorial == null);

        NewStart();
        StartLevel();
        WakeUp();
        // A new start still has no tutorial, so its end is stored and lasts beyond the session.
        Assert.True(Level.Tutorial == null);
        NoErrors();
    }
}
